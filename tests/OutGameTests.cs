/*
 * Drives the host process through the screens outside a stage, starting each script with
 * Play.ToStageSelect and sometimes Play.ToPlay. Shown holds the show values and errors in order.
 * States holds one line for every command, shows included, so an index counts commands from the
 * start of the script. A second Run in the same test reuses the prefs file, which is how saved
 * settings are checked at the next start.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The screens outside a stage: scene change, stage select, windows, buttons, settings, name, ranking.</summary>
    public class OutGameTests
    {
        /// <summary>Job 2: the fade out, the clean-up, the new scene and the fade in.</summary>
        [Fact]
        public void SceneChangeFadesOutCleansUpAndFadesIn()
        {
            using (var play = new Play())
            {
                play.Run(Play.ToStageSelect + Play.ToPlay + "wheels 600 0 1\nframes 30\ntap PauseButton\nframes 30\ntap BackButton\n" +
                         "frames 40\nshow Fade(Clone) Fade mIsEndFade\nframes 30\nshow Fade(Clone) Fade mIsEndFade\nshow GameManager GameManager mExportedCargos\nframes 40\n");
                // States 0 to 4 come from the two entry scripts and 5 from the wheels, so 6 is 30
                // frames of driving, where the score has left 0, and 8 is 30 frames after the
                // pause tap.
                Assert.DoesNotContain("score=0 ", play.States[6]);
                Assert.Contains(" paused ", play.States[8]);
                // mIsEndFade is True 40 frames after the back tap and False 30 frames later, and
                // the new scene's GameManager has no exported cargos.
                Assert.Equal(new[] { "True", "False", "0" }, play.Shown);
                string last = play.Last;
                Assert.StartsWith("scene=zenvitra_stageselect stage=0 score=0 ", last);
                Assert.DoesNotContain("paused", last);
                Assert.Contains("windows=[]", last);
                Assert.Contains("music=[m00_title_neon_intro_loop_sus]", last);
                Assert.DoesNotContain("exception:", play.Errors);
            }
        }

        /// <summary>Job 3: flicks and arrows slide through the stages, wrapping, and the card shows the stage.</summary>
        [Fact]
        public void FlicksAndArrowsSlideThroughTheStagesAndTheCardShowsThem()
        {
            using (var play = new Play())
            {
                // These keys are what the second stage's card reads here, as the asserted 1234 and
                // the True perfect mark on Card1, against False on Card0, show.
                play.SetPref("zenvitra_RankingScore10", 1234);
                play.SetPref("zenvitra_RankingPerfect1", 1);
                play.Run(Play.ToStageSelect + "flick 500 480 -200 0\nframes 30\n" +
                         "show OutGameGUI/Card1/StageNumber NumberDisplay dispNum\nshow OutGameGUI/Card1/HighScore NumberDisplay dispNum\n" +
                         "show OutGameGUI/Card1/Perfect SpriteRenderer enabled\nshow OutGameGUI/Card0/Perfect SpriteRenderer enabled\ntap ArrowRight\nframes 30\ntap ArrowLeft\nframes 30\nshow Stage2(Clone) Transform eulerAngles\n" +
                         "frames 10\nshow Stage2(Clone) Transform eulerAngles\nflick 500 60 -200 0\nframes 30\nflick 100 480 200 0\nflick 100 480 200 0\nframes 30\n");
                Assert.Equal(new[] { "2", "1234", "True", "False" }, play.Shown.Take(4));
                // Each state line's stage is the number between " stage=" and the next space.
                int[] stages = play.States.Select(l => int.Parse(l.Split(" stage=")[1].Split(' ')[0])).ToArray();
                // Index 1 is the stage select and 2 the flick to stage 1; at 8 the right arrow
                // goes from 1 to 0, and at 10 the left arrow goes from 0 to 1, so the selection
                // wraps both ways.
                Assert.Equal(new[] { 0, 1, 0, 1 }, new[] { stages[1], stages[2], stages[8], stages[10] });
                Assert.NotEqual(play.Shown[4], play.Shown[5]);
                Assert.Equal(new[] { 1, 1, 0, 0, 0 }, stages.Skip(15));
            }
        }

        [Fact]
        public void NoFlickWhileAWindowIsOpen()
        {
            using (var play = new Play())
            {
                play.Run(Play.ToStageSelect + "tap SettingButton\nframes 30\nflick 500 480 -200 0\nframes 30\n");
                // The flick comes while the setting window is open, so the stage stays 0.
                Assert.Contains(" stage=0 ", play.Last);
            }
        }

        /// <summary>Job 13: open animation, the guard behind, buttons off while animating, close, put away.</summary>
        [Fact]
        public void WindowsOpenBehindAGuardCloseAndArePutAway()
        {
            using (var play = new Play())
            {
                play.Run(Play.ToStageSelect + "tap SettingButton\nshow PopupWindow(Clone) GUI_Window state\nshow TouchProtect GUI_TouchProtect isEnable\n" +
                         "show TouchProtect Transform position\nshow PopupWindow(Clone) Transform position\ntap GyroOff\nframes 30\n" +
                         "show PopupWindow(Clone) GUI_Window state\ntap StartButton\nframes 60\ntap CloseButton\nshow PopupWindow(Clone) GUI_Window state\n" +
                         "frames 30\nshow PopupWindow(Clone) GUI_Window state\nshow TouchProtect GUI_TouchProtect isEnable\nframes 60\nshow PopupWindow(Clone) GUI_Window state\n");
                // The window scales up with the guard enabled at z -19 and itself at z -20. Thirty
                // frames later it is OPEN, and the close tap starts SCALE_DOWN at once. After 30
                // more frames it is CLOSE with the guard off, and 60 frames after that the window
                // object is gone.
                Assert.Equal(new[] { "SCALE_UP", "True", "(0.0, 0.0, -19.0)", "(-320.0, -480.0, -20.0)", "OPEN", "SCALE_DOWN", "CLOSE", "False",
                    "error: no object PopupWindow(Clone)" }, play.Shown);
                // The GyroOff tap came during SCALE_UP, so no gyro value was saved.
                Assert.Null(play.Pref("zenvitra_GyroSwitch"));
                Assert.All(play.States.Skip(3).Take(5), l => Assert.StartsWith("scene=zenvitra_stageselect", l));
            }
        }

        /// <summary>Job 14: a button's pressed look, OnTap on release over it, once a frame, none while buttons are off.</summary>
        [Fact]
        public void ButtonsShowTheirPressAndSendOnTapOnceAFrame()
        {
            using (var play = new Play())
            {
                play.Run(Play.ToStageSelect + "press SettingButton\nshow SettingButton Transform localScale\nshow SettingButton SpriteRenderer color\n" +
                         "release\nshow SettingButton Transform localScale\nframes 30\npress GyroOn 0\npress GyroOff 1\nrelease\n" +
                         "press GyroOff\nmove 0 -200\nrelease\n");
                // Pressed, the button scales to 0.9 and drops to alpha 0.6; released, it returns
                // to scale 1 and its tap opens the setting window.
                Assert.Equal(new[] { "(0.9, 0.9, 0.9)", "RGBA(1.00, 1.00, 1.00, 0.60)", "(1.0, 1.0, 1.0)" }, play.Shown);
                Assert.Contains("windows=[SettingWindow]", play.Last);
                // The GyroOn and GyroOff presses release in the same frame and only GyroOn's tap
                // acts, giving 1. The last press is dragged 200 down off GyroOff before release,
                // so it sends no tap.
                Assert.Equal("1", play.Pref("zenvitra_GyroSwitch"));
            }
        }

        [Fact]
        public void MouseButtonShowsItsPressAndTapsOnRelease()
        {
            using (var play = new Play())
            {
                play.Run(Play.ToStageSelect + Play.ToPlay + "press ResetButton\nshow ResetButton Transform localScale\nrelease\n" +
                         "show ResetButton Transform localScale\nframes 1\n");
                Assert.Equal(new[] { "(0.9, 0.9, 0.9)", "(1.0, 1.0, 1.0)" }, play.Shown);
                // The reset tap restarts the stage at START with time 180.0 and no cargo.
                Assert.Contains("state=START time=180.0 cargo=0", play.Last);
            }
        }

        [Fact]
        public void InputTracksFlickDirectionsPinchesAndGestures()
        {
            using (var play = new Play())
            {
                play.Run(Play.ToStageSelect + "press 320 700\nframes 1\nmove 30 0\nmove 0 30\nmove 0 30\nmove -40 0\nshow InputManager InputManager mGestureCommand\n" +
                         "release\nshow InputManager InputManager mActiveGestureCommand\nframes 1\nshow InputManager InputManager mActiveGestureCommand\n" +
                         "press 220 700 0\npress 420 700 1\nframes 1\nmove -20 0 0\nshow InputManager InputManager mPinchDistance\nmove 0 0 0\n" +
                         "show InputManager InputManager mPinchDistance\nrelease\npress 320 700\nmove 0 20\nmove 0 20\nmove 0 20\nrelease\n" +
                         "show InputManager InputManager mIsFlicked\nshow InputManager InputManager mTap\n");
                // Moves right, up, up and left record "rul", with the repeated direction counted
                // once; it is still active after release and cleared a frame later. Moving finger
                // 0 of a pair 200 apart outward by 20 gives a pinch of 20, and a zero move gives
                // 0. Three 20-pixel moves then set the flick flag.
                Assert.Equal(new[] { "rul", "rul", "", "20", "0", "True" }, play.Shown.Take(6));
            }
        }

        /// <summary>Job 15: volume steps, tilt and reverse toggles with their dimmed look, saved and applied at the next start.</summary>
        [Fact]
        public void SettingsStepVolumesToggleControlsAndLast()
        {
            using (var play = new Play())
            {
                string vol = "frames 1\nshow m00_title_neon_intro_loop_sus AudioSource volume\n";
                play.Run(Play.ToStageSelect + "tap SettingButton\nframes 30\n" + vol + "tap BGMVolume\n" + vol + "tap BGMVolume\n" + vol +
                         "tap BGMVolume\n" + vol + "tap SEVolume\ntap GyroOn\nframes 1\nshow GyroOn SpriteRenderer color\nshow GyroOff SpriteRenderer color\n" +
                         "show GyroSwitch SpriteRenderer color\ntap RotateOff\nframes 1\nshow RotateOn SpriteRenderer color\nshow RotateOff SpriteRenderer color\n" +
                         "tap ReverseSwitch\nshow ReverseSwitch SpriteRenderer color\n");
                const string white = "RGBA(1.00, 1.00, 1.00, 1.00)", dim = "RGBA(0.50, 0.50, 0.50, 1.00)";
                // Each BGMVolume tap steps the music down, from 1 to 0.6, 0.3 and 0. After GyroOn,
                // GyroOff and GyroSwitch are dimmed, after RotateOff only RotateOff is white, and
                // the reverse tap dims its switch.
                Assert.Equal(new[] { "1", "0.6", "0.3", "0", white, dim, dim, dim, white, dim }, play.Shown);
                Assert.Equal("3", play.Pref("zenvitra_BGMSwitch"));
                Assert.Equal("1", play.Pref("zenvitra_SESwitch"));
                Assert.Equal("1", play.Pref("zenvitra_GyroSwitch"));
                Assert.Equal("0", play.Pref("zenvitra_RotationReverseSwitch"));

                play.Run(Play.ToStageSelect + "show ui_touch_bottun_w_e_01 AudioSource volume\nframes 1\nshow m00_title_neon_intro_loop_sus AudioSource volume\n" +
                         "tap SettingButton\nframes 30\nshow GyroSwitch SpriteRenderer color\nshow ReverseSwitch SpriteRenderer color\n");
                // The second launch applies the saved prefs: the button sound is at 0.48 before
                // any frame, the music at 0, GyroSwitch white and ReverseSwitch dimmed.
                Assert.Equal(new[] { "0.48", "0", white, dim }, play.Shown);
            }
        }

        /// <summary>Job 16: the keyboard, the cleaning rules and the fallback name.</summary>
        [Fact]
        public void NameIsCleanedCutAndSaved()
        {
            using (var play = new Play())
            {
                play.Run(Play.ToStageSelect + "tap SettingButton\nframes 30\nshow NameText TextMesh text\ntap NameInput\ntype Ab Cdefgh\n" +
                         "show NameText TextMesh text\ntype abc!\nshow NameText TextMesh text\nenter\ntap NameInput\ntype \nenter\nshow NameText TextMesh text\n");
                // "Ab Cdefgh" becomes "abcde": lower case, the space dropped, cut to five letters.
                // Typing "abc!" leaves it unchanged, and entering an empty name falls back to
                // "player", which is saved.
                Assert.Equal(new[] { "Player", "abcde", "abcde", "player" }, play.Shown);
                Assert.Equal("player", play.Pref("zenvitra_PlayerName"));
            }
        }

        /// <summary>Job 17: the ranking window shows the current stage's names and scores, and the arrows cycle the stages.</summary>
        [Fact]
        public void RankingWindowShowsTheStageAndCyclesThroughStages()
        {
            using (var play = new Play())
            {
                play.SetPref("zenvitra_RankingScore10", 500);
                play.SetPref("zenvitra_RankingName10", "alice");
                play.SetPref("zenvitra_RankingScore11", 300);
                // The window opens on the stage shown as 2; the empty name and the unset third
                // place both show None.
                play.SetPref("zenvitra_RankingName11", "");
                play.Run(Play.ToStageSelect + "tap ArrowRight\nframes 30\ntap RankingButton\nframes 30\nshow RankStage NumberDisplay dispNum\n" +
                         "show Score0 NumberDisplay dispNum\nshow Name0 TextMesh text\nshow Name1 TextMesh text\nshow Name2 TextMesh text\n" +
                         "tap RankRight\nshow RankStage NumberDisplay dispNum\nshow Score0 NumberDisplay dispNum\ntap RankLeft\ntap RankLeft\n" +
                         "show RankStage NumberDisplay dispNum\n");
                // From 2, RankRight gives 1 with score 0, and two RankLeft taps come round to 1
                // again, so the stages cycle.
                Assert.Equal(new[] { "2", "500", "alice", "None", "None", "1", "0", "1" }, play.Shown);
            }
        }
    }
}
