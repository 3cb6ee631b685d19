using Xunit;

namespace Tests
{
    /// <summary>Tests that call the game's classes in this process share the engine's statics, so they run one at a time.</summary>
    [CollectionDefinition("in process", DisableParallelization = true)]
    public class InProcess { }
}
