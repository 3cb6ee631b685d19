/*
 * Runs scripted play through the host to check pausing, music and sound effects, the Android and
 * iPhone sound environments, the review dialog, result sharing and the debug actions. Each test
 * reads the host's outputs: Shown for show answers in order, States for state snapshots, Lines for
 * the whole log with bridge calls and urls, and preferences through SetPref and Pref. Indices into
 * States and Shown are positional, so they hold only for each script exactly as written.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Pause, sound, the phone's sound environment, the review popup, sharing and the debug actions, from the host.</summary>
    public class SystemTests
    {
        /// <summary>
        /// Brings a test from launch into play; tests that need stage select instead start from
        /// Play.ToStageSelect alone.
        /// </summary>
        const string Play_ = Play.ToStageSelect + Play.ToPlay;
        const string Main = "m01_stage_neon_intro_loop_sus";

        static int Count(string[] lines, string part) { return lines.Count(l => l.Contains(part)); }

        /// <summary>Job 12: the pause button freezes play and music; closing resumes them; the background and a long frame pause too.</summary>
        [Fact]
        public void PauseFreezesAndCloseResumesEverything()
        {
            using (var play = new Play())
            {
                play.Run(Play_ + "tap PauseButton\nshow Minecart Minecart enabled\nshow Minecart Rigidbody IsSleeping\nshow " + Main + " BGMPlayer state\n" +
                         "frames 30\ntap CloseButton\nframes 30\nshow Minecart Minecart enabled\nshow Minecart Rigidbody IsSleeping\nshow " + Main + " BGMPlayer state\n" +
                         "frames 60\nbackground\nshow PopupWindow(Clone) GUI_Window state\nshow " + Main + " BGMPlayer state\nforeground\nframes 30\ntap CloseButton\n" +
                         "frames 30\nshow " + Main + " AudioSource time\nlongframe 0.5\nframes 1\n");
                string[] s = play.States;
                // The sixth state, right after the pause tap, is paused with only the pause window
                // open and no music listed.
                Assert.Contains("paused windows=[PauseWindow] music=[]", s[5]);
                // Traced: the pause tap disables the Minecart component, puts its body to sleep
                // and pauses the music; closing restores all three; going to the background opens
                // a popup in SCALE_UP and stops the music.
                Assert.Equal(new[] { "False", "True", "PAUSE", "True", "False", "PLAYING", "SCALE_UP", "STOP" }, play.Shown.Take(8));
                Assert.InRange(float.Parse(play.Shown[8]), 4f, 6f);
                // A single 0.5 s frame leaves the game paused in the state after it, and the next
                // normal frame has it running again.
                Assert.Contains(" paused ", s[s.Length - 2]);
                Assert.DoesNotContain(" paused ", s[s.Length - 1]);
            }
        }

        /// <summary>Job 18: title then main music after 0.5 s; one-shot, interval, random and parallel effects; the volume chain.</summary>
        [Fact]
        public void MusicSwitchesAndEffectsFollowTheirSettings()
        {
            using (var play = new Play())
            {
                const string swipe = "show ui_swipe_w_d_01 AudioSource playCount\n";
                const string touch = "show ui_touch_bottun_w_e_01 SEPlayer state\nshow ui_touch_bottun_w_e_01 AudioSource playCount\n";
                const string land = "trigger enter Minecart Ground\nshow damage_s_w_c_01 AudioSource pitch\ntrigger exit Minecart Ground\nframes 1\n";
                play.Run(Play.ToStageSelect + "tap ArrowRight\nframes 2\ntap ArrowRight\n" + swipe + "frames 40\ntap ArrowRight\n" + swipe +
                         "tap SettingButton\nframes 30\ntap SEVolume\n" + touch + "tap CloseButton\nframes 30\ntap ArrowLeft\nframes 1\n" +
                         "show ui_swipe_w_d_01 AudioSource volume\nmessage SoundEnvInterface OnHeadPhonePluggedOut\nframes 1\nshow ui_swipe_w_d_01 AudioSource volume\n" +
                         "message SoundEnvInterface OnHeadPhonePluggedIn\nframes 30\ntap StartButton\nframes 40\n" +
                         "frames 30\nframes 180\n" + land + land + land +
                         "trigger exit Cargo#0 SafetyArea\ntrigger exit Cargo#1 SafetyArea\ntrigger exit Cargo#2 SafetyArea\ncollision enter Cargo#0 Ground\n" +
                         "collision enter Cargo#1 Ground\ncollision enter Cargo#2 Ground\nframes 1\nshow impact_fall_w_vaccine_a_01(Clone)#0 AudioSource volume\n" +
                         "show impact_fall_w_vaccine_a_01(Clone)#1 AudioSource volume\nshow impact_fall_w_vaccine_a_01(Clone)#2 AudioSource volume\n");
                string[] shown = play.Shown;
                // Traced: two right-arrow taps 2 frames apart play the swipe sound once, a tap 40
                // frames later makes 2 plays; the settings button sound ends in STOP with 2 plays;
                // the swipe volume is 0.48 and drops to 0 once headphones are pulled out.
                Assert.Equal(new[] { "1", "2", "STOP", "2", "0.48", "0" }, shown.Take(6));
                Assert.Contains("music=[m00_title_neon_intro_loop_sus]", play.States[25]);
                Assert.Contains("music=[" + Main + "]", play.States[26]);
                // Each of the three landings sets the damage sound's pitch; neighbouring pitches
                // must differ, which fits a random pitch per play.
                string[] pitches = shown.Skip(6).Take(3).ToArray();
                Assert.NotEqual(pitches[0], pitches[1]);
                Assert.NotEqual(pitches[1], pitches[2]);
                // Three clones of the fall sound exist at once, told apart by their #n suffix, and
                // report volumes 0, 0.36 and 0.6.
                Assert.Equal(new[] { "0", "0.36", "0.6" }, shown.Skip(9));
            }
        }

        /// <summary>Job 19: audio focus through the Android bridge, mutes on headphones, a volume key, the background.</summary>
        [Fact]
        public void AndroidSoundEnvironmentFollowsFocusAndHeadphones()
        {
            using (var play = new Play())
            {
                // Each use adds a volume answer and a SystemMute answer, so Shown alternates the
                // two and the even indices below are the volumes.
                const string vol = "frames 1\nshow m00_title_neon_intro_loop_sus AudioSource volume\nshow SE SEManager SystemMute\n";
                play.Run(Play.ToStageSelect + "frames 40\nmessage SoundEnvInterface OnHeadPhonePluggedOut\n" + vol + "frames 200\n" +
                         "message SoundEnvInterface OnHeadPhonePluggedIn\n" + vol + "message SoundEnvInterface OnHeadPhonePluggedOut\n" +
                         "message SoundEnvInterface OnVolumeButtonPressed\n" + vol + "background\nforeground\nframes 20\n");
                string[] l = play.Lines;
                // The first four log lines hold exactly one headphone setup call and one audio
                // focus request through the bridge.
                Assert.Equal(1, Count(l.Take(4).ToArray(), "mInstans.initHeadPhonePluggedOut()"));
                Assert.Equal(1, Count(l.Take(4).ToArray(), "mInstans.setAudioFocus()"));
                // Volumes: 0 after headphones out, 1 after headphones in, and 1 after headphones
                // out followed by a volume button press.
                Assert.Equal(new[] { "0", "1", "1" }, play.Shown.Where((v, i) => i % 2 == 0));
                int before = System.Array.FindIndex(l, x => x.StartsWith("show: 0"));
                int after = System.Array.FindIndex(l, before, x => x.StartsWith("scene=") && x.Contains("windows=[]") && l.Skip(1).Any());
                // From the first 0 volume answer up to the next 1, a span that covers the 200
                // frames with headphones out, setAudioFocus is requested 19 times.
                Assert.Equal(19, Count(l.Skip(before).TakeWhile(x => !x.StartsWith("show: 1")).ToArray(), "mInstans.setAudioFocus()"));
                int back = System.Array.FindLastIndex(l, x => x.Contains("mInstans.restoreAudioFocus()"));
                Assert.True(back > 0);
                Assert.Equal(3, Count(l.Skip(back).ToArray(), "mInstans.setAudioFocus()"));
            }
        }

        /// <summary>Job 20: on iPhone, another app's music mutes the music, headphones out mute all, a volume change or headphones in after unmute, resume waits 15 frames.</summary>
        [Fact]
        public void IosSoundEnvironmentFollowsTheDevice()
        {
            using (var play = new Play())
            {
                // Two frames pass before each read; the second Run argument runs the script as
                // iPhone.
                const string vol = "frames 2\nshow m00_title_neon_intro_loop_sus AudioSource volume\nshow SE SEManager SystemMute\n";
                play.Run(Play.ToStageSelect + "frames 40\nios music 1\n" + vol + "ios music 0\n" + vol + "ios headphones 1\n" + vol + "ios headphones 0\n" + vol +
                         "ios volume 0.9\n" + vol + "background\n" + vol + "foreground\nframes 13\n" + vol + "frames 2\n" + vol +
                         "ios headphones 1\nframes 2\nios headphones 0\nframes 2\nios headphones 1\nframes 2\nios music 1\n" + vol + "ios music 0\n" + vol, "iPhone");
                // Volume and mute pairs, traced: other music (0, False), its end (1, False);
                // headphones in (1, False), out (0, True), volume change (1, False); background
                // (0, False), still (0, False) 15 frames after foreground and (1, False) at 19;
                // after headphones in, out, in and other music (0, False), then (1, False).
                Assert.Equal(new[] { "0", "False", "1", "False", "1", "False", "0", "True", "1", "False", "0", "False", "0", "False", "1", "False", "0", "False", "1", "False" }, play.Shown);
            }
        }

        /// <summary>Job 21: after 3 launches a first high score opens the dialog after 1 s; yes opens the store and stops it for good.</summary>
        [Fact]
        public void ReviewPopupOpensAfterAHighScoreAndYesOpensTheStore()
        {
            using (var play = new Play())
            {
                play.SetPref("submit_launch_key_count", 2);
                play.Run(Play_ + "trigger enter Minecart Goal\nframes 70\nframes 60\ntap RetryButton\nframes 60\nmessage SoundEnvInterface SetResult 0\nframes 1\n");
                string[] l = play.Lines;
                // The dialog is requested through the bridge's GeneratePop call with the title
                // from submit.UrlToReview; answer 0 from SetResult then leads to a url line.
                Assert.Contains(l, x => x.StartsWith("bridge: ") && x.Contains("mInstans.GeneratePop(") && x.Contains(submit.UrlToReview.title));
                Assert.Contains("url: market://details?id=com.example.android.puzzlegame", l);
                // From the eighth state on the game stays in CLEAR, across the retry tap too.
                Assert.All(play.States.Skip(7), x => Assert.StartsWith("scene=zenvitra_game state=CLEAR ", x));
                // State 2 with count 0 is the stopped condition; one more frame must not count
                // again.
                Assert.Equal("2", play.Pref("submit_launch_key_state"));
                Assert.Equal("0", play.Pref("submit_launch_key_count"));
                play.Run("frames 1\n");
                Assert.Equal("0", play.Pref("submit_launch_key_count"));
            }
        }

        [Fact]
        public void ReviewPopupTapCancelsLaterPostponesAndNeverStops()
        {
            using (var play = new Play())
            {
                play.SetPref("submit_launch_key_count", 2);
                // With a screen tap at 320, 900 after the clear, no dialog is requested.
                play.Run(Play_ + "trigger enter Minecart Goal\nframes 70\ntap 320 900\nframes 60\n");
                Assert.DoesNotContain(play.Lines, x => x.Contains("GeneratePop"));
                play.SetPref("submit_launch_key_count", 2);
                play.Run(Play_ + "wheels 600 0 1\nframes 30\nwheels 0 0 0\ntrigger enter Minecart Goal\nframes 130\nmessage SoundEnvInterface SetResult 1\nframes 1\n");
                Assert.Contains(play.Lines, x => x.Contains("GeneratePop"));
                Assert.Equal("1", play.Pref("submit_launch_key_state"));
                // Answer 1 left state 1; with count 3 the dialog comes again, and answer 2 sets
                // state 2 without any url line.
                play.SetPref("submit_launch_key_count", 3);
                play.Run(Play_ + "trigger enter Minecart Goal\nframes 130\nmessage SoundEnvInterface SetResult 2\nframes 1\n");
                Assert.Contains(play.Lines, x => x.Contains("GeneratePop"));
                Assert.Equal("2", play.Pref("submit_launch_key_state"));
                Assert.DoesNotContain(play.Lines, x => x.StartsWith("url: "));
            }
        }

        /// <summary>Job 22: the message with stage, shown total and perfect or not goes to the Android share intent; the iPhone has no such intent.</summary>
        [Fact]
        public void ShareSendsTheResultToTheShareIntent()
        {
            using (var play = new Play())
            {
                play.Run(Play_ + "trigger exit Cargo DestroyArea\nframes 1\ntrigger enter Minecart Goal\nframes 120\ntap ShareButton\n");
                // Lines from the first Intent constructor on, so bridge[0] to bridge[3] are the
                // share calls in order: create, put the text, set the type, start the activity.
                string[] bridge = play.Lines.SkipWhile(x => !x.Contains("android.content.Intent(")).ToArray();
                Assert.Equal("bridge: new android.content.Intent(android.intent.action.SEND)", bridge[0]);
                Assert.Contains("putExtra(android.intent.extra.TEXT, ", bridge[1]);
                // This run loses one cargo through DestroyArea, so the text holds stage 1 and
                // 3520; the next run keeps all cargo and the text carries PERFECT with 4600.
                Assert.Contains("ステージ1でスコア3520点", bridge[1]);
                Assert.Equal("bridge: android.content.Intent.setType(text/plain)", bridge[2]);
                Assert.Equal("bridge: com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)", bridge[3]);
                play.Run(Play_ + "trigger enter Minecart Goal\nframes 120\ntap ShareButton\n");
                Assert.Contains(play.Lines, x => x.Contains("ステージ1でPERFECTスコア4600点"));
                play.Run(Play_ + "trigger enter Minecart Goal\nframes 120\ntap ShareButton\n", "iPhone");
                Assert.DoesNotContain(play.Lines, x => x.Contains("android.content.Intent"));
                Assert.DoesNotContain("exception", play.Errors);
            }
        }

        /// <summary>Job 23: every debug action, reached by a native message.</summary>
        [Fact]
        public void DebugActionsAnswerNativeMessages()
        {
            using (var play = new Play())
            {
                play.SetPref("zenvitra_RankingScore00", 99);
                play.Run(Play_ + "message DebugManager AddCargo\nframes 1\nmessage DebugManager TimeReduce\nmessage DebugManager ForceTimeUp\n" +
                         "message DebugManager DeleteRanking\nmessage DebugManager ForceClear\nmessage DebugManager SceneReset\nframes 1\n");
                string[] s = play.States;
                // Each debug message shows in its own state line: AddCargo makes 6 cargo,
                // TimeReduce leaves 159.4, ForceTimeUp 3.0, ForceClear moves to CLEAR_FX and
                // SceneReset back to START with no cargo.
                Assert.Contains("cargo=6 ", s[6]);
                Assert.Contains("time=159.4", s[7]);
                Assert.Contains("time=3.0", s[8]);
                Assert.Contains("state=CLEAR_FX", s[10]);
                Assert.Contains("state=START cargo=0", s[12]);
                Assert.Null(play.Pref("zenvitra_RankingScore00"));
            }
        }
    }
}
