/// <summary>
/// Stands in for Unity's Debug with bodies that do nothing: every Log, LogError, LogWarning,
/// LogException, Break, DrawLine and DrawRay overload returns at once, and only isDebugBuild
/// reaches the engine. Because this class sits in the global namespace, it is found before the
/// UnityEngine.Debug that using directives import. An unqualified Debug call, such as the one in
/// DialSprite, therefore binds here and produces no output.
/// </summary>
public static class Debug
{
    public static void Break()
    {
    }

    public static void Log(object message)
    {
    }

    public static void Log(object message, UnityEngine.Object context)
    {
    }

    public static void LogError(object message)
    {
    }

    public static void LogError(object message, UnityEngine.Object context)
    {
    }

    public static void LogWarning(object message)
    {
    }

    public static void LogWarning(object message, UnityEngine.Object context)
    {
    }

    public static void LogException(object message)
    {
    }

    public static void LogException(object message, UnityEngine.Object context)
    {
    }

    public static bool isDebugBuild
    {
        get
        {
            // Passes Unity's flag through unchanged, so checks on it still tell debug builds from
            // release builds.
            return UnityEngine.Debug.isDebugBuild;
        }
    }

    public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end)
    {
    }

    public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color)
    {
    }

    public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color, float duration)
    {
    }

    public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color, float duration, bool depthTest)
    {
    }

    public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir)
    {
    }

    public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir, UnityEngine.Color color)
    {
    }

    public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir, UnityEngine.Color color, float duration)
    {
    }

    public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir, UnityEngine.Color color, float duration, bool depthTest)
    {
    }
}
