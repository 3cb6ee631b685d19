/*
 * Runs the host from launch through both logo screens into the stage select, and checks the show
 * values, the last state line and the saved launch count; a second test checks that an early tap
 * jumps straight to the fade.
 */
using Xunit;

namespace Tests
{
    public class LogoTests
    {
        /// <summary>
        /// The same loading-mark query is sent twice, 20 frames apart: the first answers with no
        /// object and the second with True.
        /// </summary>
        const string Loading = "show Fade(Clone)/FadeImage/Loading Rot enabled\n";

        /// <summary>Job 1: both logos, the hand-over to the fade (its loading mark kept through the switch), the stage select, one launch counted a run.</summary>
        [Fact]
        public void LogosLeadThroughTheFadeToTheStageSelectAndCountTheLaunch()
        {
            using (var play = new Play())
            {
                play.Run("frames 60\nshow Logo SpriteRenderer sprite\nshow Logo SpriteRenderer color\n" +
                         "frames 45\nshow Logo LogoManager mState\nshow Logo SpriteRenderer sprite\n" +
                         "frames 40\nshow Logo SpriteRenderer color\n" +
                         "frames 40\nshow FadeImage Fade mState\n" + Loading + "frames 20\n" + Loading +
                         "frames 15\nshow FadeImage Fade mState\nshow FadeImage Fade loadingObj\nframes 40\nshow FadeImage Fade mState\n");
                Assert.Equal(new[] {
                    "firstLogo", "RGBA(1.00, 1.00, 1.00, 1.00)", "WAIT", "secondLogo", "RGBA(1.00, 1.00, 1.00, 1.00)",
                    "FADE_IN", "error: no object Fade(Clone)/FadeImage/Loading", "True", "FADE_OUT", "Loading", "error: no object FadeImage" }, play.Shown);
                Assert.StartsWith("scene=zenvitra_stageselect", play.Last);
                Assert.Equal("1", play.Pref("submit_launch_key_count"));
                // A second Run is a fresh process reading the same prefs file, so even one frame
                // is a new launch and the count goes from 1 to 2.
                play.Run("frames 1\n");
                Assert.Equal("2", play.Pref("submit_launch_key_count"));
            }
        }

        [Fact]
        public void ATapSkipsTheLogos()
        {
            using (var play = new Play())
            {
                play.Run("frames 10\ntap 320 480\nshow FadeImage Fade mState\nframes 40\n");
                Assert.Equal("FADE_IN", play.Shown[0]);
                Assert.StartsWith("scene=zenvitra_stageselect", play.Last);
            }
        }
    }
}
