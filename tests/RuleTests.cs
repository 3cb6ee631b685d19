/*
 * Builds small object trees in process and steps EngineHost by hand. Frames advances 0.1 s per
 * frame, so Frames(10) is one second, and Clear destroys every root object after each test. The
 * sound test nests groups under a controller, the digit test swaps the culture, and the floor test
 * loads the game scene and sets a private field by reflection.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using ralvato;
using UnityEngine;
using Xunit;
using zenvitra;

namespace Tests
{
    /// <summary>Rules that the host's scenes do not reach: nested sound groups, player states, a comma culture, an inverse-closing floor.</summary>
    [Collection("in process")]
    public class RuleTests
    {
        static GameObject Child(string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        /// <summary>
        /// The AudioSource and its one-second clip are added before the player component.
        /// </summary>
        static T Track<T>(string name, GameObject parent) where T : SoundPlayer
        {
            GameObject go = Child(name, parent);
            go.AddComponent<AudioSource>().clip = new AudioClip { name = name, length = 1f };
            return go.AddComponent<T>();
        }

        static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Frame(0.1f); }

        /// <summary>
        /// A zero-length frame follows the destroys so that they take effect before the next test.
        /// </summary>
        static void Clear()
        {
            foreach (GameObject go in EngineHost.SceneObjects().Where(g => g.transform.parent == null)) Object.Destroy(go);
            EngineHost.Frame(0);
        }

        /// <summary>Job 18: the volume chain through nested groups, a group at the top, a resumed clip's end, a delayed play's stop, a fade held by a pause, parallel copies all busy.</summary>
        [Fact]
        public void SoundLibraryKeepsItsChainsAndStates()
        {
            try
            {
                var root = new GameObject("Sound");
                root.AddComponent<SoundController>();
                GameObject bgm = Child("BGM", root);
                SoundGroup outer = Child("Outer", bgm).AddComponent<SoundGroup>();
                outer.SetVolume(0.5f);
                SoundGroup inner = Child("Inner", outer.gameObject).AddComponent<SoundGroup>();
                inner.SetVolume(0.5f);
                BGMPlayer track = Track<BGMPlayer>("Track", inner.gameObject);
                bgm.AddComponent<BGMController>();
                // Two nested groups at 0.5 each give the track 0.5 × 0.5 = 0.25; calling Setup
                // again on the outer group must leave it at 0.25.
                Assert.Equal(0.25f, track.MasterVolume, 3);
                outer.Setup();
                Assert.Equal(0.25f, track.MasterVolume, 3);
                // A group with no parent group keeps a master volume of 1.
                Assert.Equal(1f, new GameObject("Lone").AddComponent<SoundGroup>().MasterVolume);

                GameObject se = Child("SE", root);
                SEPlayer resumed = Track<SEPlayer>("Resumed", se), delayed = Track<SEPlayer>("Delayed", se), faded = Track<SEPlayer>("Faded", se);
                SEPlayer land = Track<SEPlayer>("Land", se);
                // Two attenuation entries allow two parallel copies of Land, so a third
                // PlayParallel and a PlayByOrder both get null.
                land.ParallelAttenuate.AddRange(new[] { 1f, 0.6f });
                land.PreferenceLater = false;
                SEController controller = se.AddComponent<SEController>();

                resumed.Play();
                Frames(5);
                resumed.Pause();
                resumed.Play();
                Frames(8);
                // The clip plays 0.5 s, is paused and resumed, then runs 0.8 s more, past the end
                // of the 1 s clip, so it reads as stopped.
                Assert.True(resumed.IsStop());

                delayed.DelaySec = 0.5f;
                delayed.PlayByOrder();
                delayed.StopByOrder();
                // Stopped before its 0.5 s delay has passed, the delayed clip never starts.
                Assert.False(delayed.Audio.isPlaying);

                faded.Play();
                faded.StartCoroutine(faded.FadeIn(0f, 1f, 1f));
                Frames(2);
                faded.Pause();
                Frames(10);
                // The fade runs 0.2 s before the pause, and one paused second must leave its
                // volume at 0.3 or less.
                Assert.InRange(faded.GetVolume(), 0f, 0.3f);

                Assert.NotNull(controller.PlayParallel("Land", Vector3.zero));
                Assert.NotNull(controller.PlayParallel("Land", Vector3.zero));
                Assert.Null(controller.PlayParallel("Land", Vector3.zero));
                Assert.Null(controller.PlayByOrder("Land", Vector3.zero));
            }
            finally { Clear(); }
        }

        /// <summary>Job 10: a decimal figure shows its point on a device whose culture writes a comma.</summary>
        [Fact]
        public void DecimalFiguresShowThePointInACommaCulture()
        {
            CultureInfo before = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                var digit = new GameObject("Digit");
                digit.AddComponent<SpriteRenderer>();
                // Eleven sprites are named 0 to 10, with index 10 as the point, so 1.6 shows as 1,
                // 10, 6 even where the culture writes 1,6.
                digit.AddComponent<Digit>().numberFont = Enumerable.Range(0, 11).Select(i => { Sprite s = Host.Scenes.Blank(22, 30); s.name = i.ToString(); return s; }).ToArray();
                EngineHost.Prefab(digit);
                var go = new GameObject("Bonus");
                // The object stays inactive while NumberDisplay is added, so DigitPrefab is set
                // before it becomes active.
                go.SetActive(false);
                go.AddComponent<SpriteRenderer>();
                NumberDisplay display = go.AddComponent<NumberDisplay>();
                display.DigitPrefab = digit;
                go.SetActive(true);

                display.SetDisp(1.6f);
                Assert.Equal(new[] { "1", "10", "6" }, Enumerable.Range(0, 3).Select(i => go.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite.name));
            }
            finally
            {
                CultureInfo.CurrentCulture = before;
                Clear();
            }
        }

        /// <summary>Job 24: a floor that closes along its opening curve backwards starts closing open and ends closed.</summary>
        [Fact]
        public void InverseClosingFloorEndsEachCycleClosed()
        {
            PlayerPrefs.UseFile(null);
            Host.Scenes.Register();
            try
            {
                EngineHost.LoadScene("zenvitra_stageselect");
                EngineHost.LoadScene("zenvitra_game");
                RotateFloorAuto floor = Object.FindObjectOfType<RotateFloorAuto>();
                // The private switch is set after the scene has loaded the floor and before any
                // frame runs.
                typeof(RotateFloorAuto).GetField("isInverseMovementAtClose", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(floor, true);
                Frames(41);
                // After 4.1 s the floor, closing backwards along its curve, is still near open,
                // between 80° and 90°; 2.4 s later it is closed at 0°.
                Assert.InRange(floor.transform.eulerAngles.z, 80f, 90f);
                Frames(24);
                Assert.Equal(0f, floor.transform.eulerAngles.z, 3);
            }
            finally { Clear(); }
        }
    }
}
