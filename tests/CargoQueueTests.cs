/*
 * Loads the stage select and game scenes in this process with prefs kept only in memory, and runs
 * four simulated seconds to reach PLAY. It then queues two cargo at given points and checks that
 * one appears per frame at its x, that only the first has its collider on, and the cargo count.
 * The finally block destroys every root object and runs a zero-length frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using zenvitra;

namespace Tests
{
    /// <summary>Nothing in the game queues cargo by position yet, so its public entry is called here, in a stage loaded in this process.</summary>
    [Collection("in process")]
    public class CargoQueueTests
    {
        [Fact]
        public void QueuedCargoIsMadeOneAFrameWhereItWasAskedFor()
        {
            PlayerPrefs.UseFile(null);
            Host.Scenes.Register();
            try
            {
                EngineHost.LoadScene("zenvitra_stageselect");
                EngineHost.LoadScene("zenvitra_game");
                for (int i = 0; i < 240; i++) EngineHost.Frame(1 / 60f);
                Assert.Equal(STAGE_STATE.PLAY, StageManager.I.getNowStageState());
                int before = Object.FindObjectsOfType<Cargo>().Length;

                CargoGenerator.GenerateCargo(new Vector3(1, 2, 0));
                CargoGenerator.GenerateCargo(new Vector3(3, 2, 0));
                EngineHost.Frame(1 / 60f);
                Assert.Equal(before + 1, Object.FindObjectsOfType<Cargo>().Length);
                EngineHost.Frame(1 / 60f);
                // Skip(before) relies on new cargo coming after the cargo already there in the
                // search order.
                Cargo[] made = Object.FindObjectsOfType<Cargo>().Skip(before).ToArray();
                Assert.Equal(new[] { 1f, 3f }, made.Select(c => c.transform.position.x));
                Assert.True(made[0].collider.enabled);
                Assert.False(made[1].collider.enabled);
                Assert.Equal(before + 1, Cargo.getCargosLeft());
            }
            finally
            {
                foreach (GameObject go in EngineHost.SceneObjects().Where(g => g.transform.parent == null)) Object.Destroy(go);
                EngineHost.Frame(0);
            }
        }
    }
}
