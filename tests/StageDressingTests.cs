/*
 * Drives the game through the scripted host to check stage gimmicks, pooled particle effects and
 * scene dressing, then tests LayerManager on its own. Each Play test runs one command script,
 * where every line is an action or a "show object component member" query, and compares
 * play.Shown, which holds one answer per show in script order, "error:" answers for missing
 * objects included. The LayerManager test changes the physics layer matrix, which is global, so
 * its class joins the "in process" collection.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using zenvitra;

namespace Tests
{
    /// <summary>Gimmicks, effects and scene dressing, from the host.</summary>
    public class StageDressingTests
    {
        /// <summary>
        /// The ToStageSelect steps followed by the ToPlay steps, put in front of the scripts of
        /// tests that begin in play.
        /// </summary>
        const string Play_ = Play.ToStageSelect + Play.ToPlay;

        /// <summary>Job 24: timed gimmicks run backwards with their partners while buried; lift axis and partners, limits, seesaw rest, windmill, moving floor.</summary>
        [Fact]
        public void GimmicksMoveRunBackwardsWhenBuriedAndCarryTheCart()
        {
            using (var play = new Play())
            {
                play.Run(Play_ + "show LiftAuto Transform position\nframes 60\nshow LiftAuto Transform position\nshow LiftAuto LiftAuto Status\n" +
                         "show RotationGimmick Transform eulerAngles\ntrigger enter BuriedDetector Ground\nframes 30\nshow LiftAuto Transform position\n" +
                         "show RotationGimmick Transform eulerAngles\nshow RotateFloorAuto RotateFloorAuto isBuried\nframes 60\nshow RotationGimmick Transform eulerAngles\n" +
                         "show Lift ConfigurableJoint yMotion\nshow Lift ConfigurableJoint xMotion\nshow Lift ConfigurableJoint linearLimit\n" +
                         "body Lift velocity 0 3 0\ncollision stay Lift Minecart\nshow LiftPartner Rigidbody velocity\n" +
                         "show RotateFloor HingeJoint limits\nshow Seesaw HingeJoint limits\nbody Seesaw rotation 0 0 20\nframes 6\nshow Seesaw Transform eulerAngles\n" +
                         "trigger enter Seesaw Minecart\nframes 6\nshow Seesaw Transform eulerAngles\ntap PauseButton\ncollision enter Windmill Cargo\n" +
                         "show Windmill Rigidbody IsSleeping\n");
                // Traced: the lift drops from 1.4 to 0.4 in 60 frames and reports RETURN; once
                // BuriedDetector touches Ground it climbs back to 0.9 in 30 frames and the
                // rotation falls from 210 to 187.5. A lift velocity of +3 on y while touching the
                // cart gives LiftPartner -3. The seesaw, pushed to 20, settles to 11 in 6 frames
                // and holds 11 with the cart on it.
                Assert.Equal(new[] { "(-5.0, 1.4, 0.0)", "(-5.0, 0.4, 0.0)", "RETURN", "(-0.0, 0.0, 210.0)", "(-5.0, 0.9, 0.0)", "(-0.0, 0.0, 187.5)",
                    "True", "(-0.0, 0.0, 186.0)", "Limited", "Locked", "limit=1,bounciness=0", "(-0.0, -3.0, -0.0)",
                    "min=-30,max=30,minBounce=0,maxBounce=0", "min=-20,max=20,minBounce=0,maxBounce=0", "(-0.0, 0.0, 11.0)", "(-0.0, 0.0, 11.0)", "False" }, play.Shown);
            }
        }

        [Fact]
        public void AWheelOnAMovingFloorCarriesTheCartAndItsCargo()
        {
            using (var play = new Play())
            {
                play.Run(Play_ + "body Minecart position -5 2.4 0\nframes 20\nshow LiftAuto Transform position\nshow Minecart Transform position\n" +
                         "show Cargo Transform position\n");
                // The cart, set at x -5 and 2.4 high, stays in that column and ends 1.1 above the
                // lift, which has come down to 1.0 in 20 frames.
                Assert.Equal(new[] { "(-5.0, 1.0, 0.0)", "(-5.0, 2.1, 0.0)", "(0.0, 1.8, 0.0)" }, play.Shown);
            }
        }

        /// <summary>Job 25: pooled effects taken, placed facing the camera, emitting, coloured by the stage, returned (at the latest after their time limit) and emitting again.</summary>
        [Fact]
        public void EffectsAreTakenFromThePoolPlacedAndReturned()
        {
            using (var play = new Play())
            {
                play.Run(Play.ToStageSelect + "tap StartButton\nframes 30\nshow FXPool Transform childCount\nframes 75\n" +
                         "show CargoGenerateFX#0 ParticleSystem particleCount\nshow CargoGenerateFX#0 Transform forward\n" +
                         "show CargoGenerateFX#0 Renderer sortingLayerName\nframes 100\nshow CargoGenerateFX#0 Transform position\nframes 150\n" +
                         "trigger enter Minecart Goal\nframes 20\nshow CargoExportFX#0 ParticleSystem particles\nframes 50\n" +
                         "show PlayerStageClearFX ParticleSystem particles\nmessage DebugManager AddCargo\nframes 10\nshow CargoGenerateFX#0 ParticleSystem particleCount\n" +
                         "frames 60\nshow CargoGenerateFX#0 ParticleSystem particleCount\ntap RetryButton\nframes 250\ntrigger enter Minecart Goal\nframes 70\nshow PlayerStageClearFX ParticleSystem particleCount\n");
                string[] shown = play.Shown;
                // After 100 more frames CargoGenerateFX#0 can no longer be found under that name,
                // which is how its return to the pool shows here; before that it faced +z and drew
                // on the ParticleFX layer.
                Assert.Equal(new[] { "11", "9", "(0.0, 0.0, 1.0)", "ParticleFX", "error: no object CargoGenerateFX#0" }, shown.Take(5));
                Assert.Contains("color=RGBA(0.77, 0.88, 1.00, 1.00)", shown[5]);
                Assert.DoesNotContain("color=RGBA(1.00, 1.00, 1.00, 1.00)", shown[5]);
                Assert.Contains("velocity=(5.0, 0.0, 0.0),size=1,rotation=139.5", shown[6]);
                Assert.Contains("velocity=(3.5, 3.5, 0.0),size=1,rotation=94.5", shown[6]);
                // After the debug AddCargo the generate effect is back with 10 particles and gone
                // again 60 frames later; after a retry and a second clear the clear effect emits
                // 13 particles, so reused pool objects still play.
                Assert.Equal(new[] { "10", "error: no object CargoGenerateFX#0", "13" }, shown.Skip(7));
            }
        }

        /// <summary>Job 26: backgrounds, colour and alpha over time, arrow markers, sorting, stage material, title wait, stage mask, spawner.</summary>
        [Fact]
        public void SceneDressingMovesColoursSortsAndPlaces()
        {
            using (var play = new Play())
            {
                // No prefix, so the script starts at the title: StartButton's collider is still
                // off at frame 215 and on by frame 255.
                play.Run("frames 215\nshow StartButton BoxCollider2D enabled\nframes 40\nshow StartButton BoxCollider2D enabled\n" +
                         "tap StartButton\nframes 40\nshow CargoGuide Transform position\n" +
                         "frames 210\nframes 48\ndrag Dial -100\nshow BGScroll Transform localPosition\nshow BGTurn Transform rotation\nshow BGFade SpriteRenderer color\n" +
                         "show BGColor SpriteRenderer color\nshow SortedSprite SpriteRenderer sortingOrder\nshow SortedMesh MeshRenderer sortingOrder\n" +
                         "show SortedMesh MeshRenderer sortingLayerName\nshow MeshSorter MeshRenderer sortingOrder\nshow Cargo MeshRenderer material\n" +
                         "show StageMask Transform localPosition\nshow PlayerSpawner MeshRenderer enabled\nshow Player(Clone) Transform position\n" +
                         "show CargoGuide Transform position\nshow Sankaku SpriteRenderer color\nframes 15\nshow Sankaku Transform localPosition\n" +
                         "trigger enter Arrow1 Minecart\nframes 1\nshow Sankaku SpriteRenderer color\ntrigger enter Arrow1 Minecart\n" +
                         "show LayerManager LayerManager Layer\nshow item_get_checkpoint_w_a_01 AudioSource playCount\n");
                string[] s = play.Shown;
                Assert.Equal(new[] { "False", "True", "(0.0, 2.0, 0.0)" }, s.Take(3));
                // Once play runs, PlayerSpawner has no MeshRenderer and CargoGuide is gone;
                // Sankaku reaches x 0.4 in 15 frames and turns from white to RGBA(1, 0.8, 0, 1)
                // one frame after the cart enters Arrow1.
                Assert.Equal(new[] { "(-0.0, 0.0, 60.0)", "RGBA(1.00, 1.00, 1.00, 0.32)", "RGBA(0.68, 0.68, 0.68, 1.00)", "7", "12", "InGameGUI", "7",
                    "CargoMaterial", "(0.0, 0.0, 2.0)", "error: PlayerSpawner has no MeshRenderer", "(0.0, 0.0, 0.0)", "error: no object CargoGuide",
                    "RGBA(1.00, 1.00, 1.00, 1.00)", "(0.4, 0.0, 0.0)", "RGBA(1.00, 0.80, 0.00, 1.00)" }, s.Skip(4).Take(15));
                Assert.StartsWith("(", s[3]);
                Assert.NotEqual("(0.0, 0.0, 50.0)", s[3]);
                // Two entries into Arrow1 leave the checkpoint sound with a single play.
                Assert.Equal("1", s[20]);
                Assert.Contains("Ground=8,CollisionGimmick=9,NotCollisionGimmick=10,SafetyArea=11", s[19]);
            }
        }

    }

    [Collection("in process")]
    public class LayerManagerTests
    {
        /// <summary>The layer names map to indices, and the matrix reaches both physics engines; a repeated name ends the registration.</summary>
        [Fact]
        public void LayerManagerAppliesItsMatrixAndStopsAtARepeatedName()
        {
            // The repeated B at index 3 ends registration: B keeps index 2 from its first
            // occurrence, and C at index 4 is never registered, so its lookup gives -1.
            string[] names = { "Default", "A", "B", "B", "C" };
            // One flag row per name, one flag per name; only row 0, entry 3 is set, and the
            // assertions then expect layers 0 and 1 ignored in 3D and 2D physics while 0 and 2
            // still collide.
            var collisions = names.Select(n => new LayerManager.LayerCollision { targetLayer = new bool[names.Length] }).ToArray();
            collisions[0].targetLayer[names.Length - 1 - 1] = true;
            var go = new GameObject("LayerManagerTest");
            // Unity defers Awake of a component added to an inactive object until activation, so
            // LayerManager first runs with the names and rows already set.
            go.SetActive(false);
            LayerManager manager = go.AddComponent<LayerManager>();
            manager.LayerNames = names;
            manager.layerCollision = collisions;
            go.SetActive(true);
            Assert.Equal(2, manager.getLayerIndex("B"));
            Assert.Equal(-1, manager.getLayerIndex("C"));
            Assert.True(Physics.GetIgnoreLayerCollision(0, 1));
            Assert.True(Physics2D.GetIgnoreLayerCollision(1, 0));
            Assert.False(Physics.GetIgnoreLayerCollision(0, 2));
            // Unity carries out Destroy at frame end, so a zero-length host frame follows.
            Object.Destroy(go);
            EngineHost.Frame(0);
        }
    }
}
