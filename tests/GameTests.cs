/*
 * Each test plays a stage through a Play object driven by a text script, one command per line:
 * taps, frame counts, touches, drags, pinches, tilt, wheel speeds, trigger and collision events,
 * debug messages, and show lines that read a component member. After Run, States holds state lines
 * of name=value fields, Shown the show results in script order, and Last the latest state. Pref
 * reads a saved preference and SetPref sets one before a run. Prefs saved by one run are seen by
 * the next run of the same Play, as the ranking checks show.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>A stage played from the host: flow, dial, tilt and zoom, turns, clear, game over, score, cargo.</summary>
    public class GameTests
    {
        /// <summary>
        /// Scripts that start from Play_ begin in a stage already playing; the flow test, which
        /// checks the START lines, starts from Play.ToStageSelect alone.
        /// </summary>
        const string Play_ = Play.ToStageSelect + Play.ToPlay;

        /// <summary>
        /// Takes the text after the first " name=" up to the next space, so with "state=PLAY
        /// time=177.4 cargo=5", Field(s, "time") gives "177.4". The leading space means a field at
        /// the very start of a line is never found, and a missing field throws
        /// IndexOutOfRangeException.
        /// </summary>
        static string Field(string state, string name) { return state.Split(" " + name + "=")[1].Split(' ')[0]; }

        /// <summary>Job 4: START fills the cart one cargo a span and waits, PLAY frees it, the limit warns and runs out into the game over.</summary>
        [Fact]
        public void StageStartsPlaysWarnsAndEndsInGameOverWhenTimeIsUp()
        {
            using (var play = new Play())
            {
                play.Run(Play.ToStageSelect + "tap StartButton\nframes 70\nshow Minecart Rigidbody isKinematic\nframes 60\nframes 6\nframes 114\nshow Minecart Rigidbody isKinematic\n" +
                         "message DebugManager ForceTimeUp\nframes 1\nshow AlertScreen Animator bools\nframes 60\nframes 60\nframes 60\nframes 60\nframes 60\n" +
                         "show Minecart Transform localScale\nframes 90\n");
                string[] s = play.States;
                Assert.Contains("state=START", s[3]);
                Assert.Contains("ui_telop_gamestart_w_d_01", s[3]);
                Assert.Contains("state=START time=180.0 cargo=1 ", s[5]);
                Assert.Contains("state=START time=180.0 cargo=2 ", s[6]);
                Assert.Contains("state=PLAY", s[7]);
                // The cart is held kinematic in START and free in PLAY, both alert bools are set
                // right after the forced time-up, and the cart's scale is zero by the end.
                Assert.Equal(new[] { "True", "False", "Caution=True,Danger=True", "(0.0, 0.0, 0.0)" }, play.Shown);
                Assert.Contains("ui_telop_countdown_w_d_01", s[10]);
                Assert.Contains("ui_telop_countdown_w_d_01", s[13]);
                Assert.Contains("state=OUT_FX", s[14]);
                Assert.Contains("death_shining_w_b_01", s[14]);
                Assert.Contains("state=OUT ", s[16]);
                Assert.Contains("windows=[GameOverWindow] music=[m01_stage_neon_intro_loop_sus] se=[ui_telop_gameover_w_b_01,fx_spark_noise_w_a_01_lp]", s[16]);
                Assert.Contains("music=[] se=[fx_spark_noise_w_a_01_lp]", play.Last);
            }
        }

        [Fact]
        public void TimeStandsStillWhilePausedOrTurningAndGodNeverFails()
        {
            using (var play = new Play())
            {
                play.Run(Play_ + "tap PauseButton\nframes 60\ntap CloseButton\nframes 30\ntrigger enter Minecart AreaLimitRight\nframes 30\nframes 40\n" +
                         "message DebugManager SwitchGod\nmessage DebugManager ForceTimeUp\nframes 240\n");
                string[] s = play.States;
                // Equal times across the pause and across the turn, then a change afterwards, show
                // the clock stopping and starting again.
                Assert.Equal(Field(s[5], "time"), Field(s[6], "time"));
                Assert.Equal(Field(s[9], "time"), Field(s[10], "time"));
                Assert.NotEqual(Field(s[10], "time"), Field(s[11], "time"));
                Assert.Contains("state=PLAY", play.Last);
                Assert.Equal("0.0", Field(play.Last, "time"));
            }
        }

        [Fact]
        public void LosingEveryCargoEndsTheStage()
        {
            using (var play = new Play())
            {
                play.Run(Play_ + string.Concat(Enumerable.Repeat("trigger exit Cargo DestroyArea\nframes 1\n", 5)) + "frames 1\n");
                Assert.Contains("cargo=1 ", play.States[play.States.Length - 3]);
                // Removing " time=179.3" joins the state and cargo fields, so this matches only
                // while the clock reads exactly 179.3 in the last line.
                Assert.Contains("state=OUT_FX cargo=0", play.Last.Replace(" time=179.3", ""));
            }
        }

        /// <summary>Job 5: a sideways drag turns the dial and the gravity by the same angle, reversed by the setting.</summary>
        [Fact]
        public void DialTurnsDialAndGravityTogetherAndReverses()
        {
            using (var play = new Play())
            {
                play.Run(Play_ + "press Dial\nmove -50 0\nmove -50 0\nshow DialSprite Transform eulerAngles\nshow MainCamera Transform eulerAngles\nrelease\n");
                // The two -50 moves make a -100 drag: the dial reads 300, that is -60, and the
                // camera 60. The gravity (8.5, -4.9, 0) is a pull of 9.8 turned 60 degrees, since
                // 9.8 × sin 60° ≈ 8.5 and 9.8 × cos 60° = 4.9.
                Assert.Equal(new[] { "(-0.0, 0.0, 300.0)", "(-0.0, 0.0, 60.0)" }, play.Shown);
                Assert.Contains("gravity=(8.5, -4.9, 0.0)", play.Last);
                Assert.Contains("ui_touch_hold_w_c_01_lp", play.States[5]);
                // With the reverse setting, the same drag turns the dial to 60 and flips the sign
                // of the sideways gravity.
                play.SetPref("zenvitra_RotationReverseSwitch", 1);
                play.Run(Play_ + "drag Dial -100\nshow DialSprite Transform eulerAngles\n");
                Assert.Equal("(-0.0, 0.0, 60.0)", play.Shown[0]);
                Assert.Contains("gravity=(-8.5, -4.9, 0.0)", play.Last);
            }
        }

        /// <summary>Job 6: tilt steers gravity when on; pinches zoom within the limits; the view zooms in during the fill.</summary>
        [Fact]
        public void TiltSteersGravityAndPinchZoomsWithinLimits()
        {
            using (var play = new Play())
            {
                play.SetPref("zenvitra_GyroSwitch", 1);
                play.Run(Play.ToStageSelect + "tap StartButton\nframes 70\nshow MainCamera Camera fieldOfView\nframes 180\ntilt 1 0 0\nframes 120\n" +
                         "pinch 320 600 -100\nshow MainCamera Camera fieldOfView\npinch 320 600 30\nshow MainCamera Camera fieldOfView\n" +
                         "pinch 320 600 300\nshow MainCamera Camera fieldOfView\nshow GravityIndicator Transform eulerAngles\n");
                float zoom = float.Parse(play.Shown[0]);
                Assert.InRange(zoom, 61, 149);
                // After the first pinch the view is at 100. A pinch of 30 lowers it to 70, and one
                // of 300, which would pass below zero, stops it at 20. The gravity indicator reads
                // 90 degrees after the tilt.
                Assert.Equal(new[] { "100", "70", "20", "(-0.0, 0.0, 90.0)" }, play.Shown.Skip(1));
                // Cuts out the vector between " gravity=" and " paused", puts the prefix back, and
                // expects an x that starts with 9 from the tilt.
                Assert.StartsWith("gravity=(9.", play.States[7].Split(" paused")[0].Split(" gravity=")[1].Insert(0, "gravity="));
            }
        }

        /// <summary>Job 7: the cart at an area limit turns the stage 90 degrees, freezing and releasing bodies and cargo; the goal starts the clear.</summary>
        [Fact]
        public void AreaLimitTurnsTheStageAndTheGoalClears()
        {
            using (var play = new Play())
            {
                play.Run(Play_ + "trigger enter Minecart AreaLimitRight\nshow Cargo Rigidbody isKinematic\nshow CargoRoot(Clone) Transform parent\n" +
                         "frames 30\nshow CameraBase Transform eulerAngles\ntrigger enter Minecart AreaLimitLeft\nframes 40\n" +
                         "show CameraBase Transform eulerAngles\nshow Player(Clone) Transform eulerAngles\nshow Cargo Rigidbody isKinematic\n" +
                         "show CargoRoot(Clone) Transform parent\nshow Windmill BoxCollider enabled\ntrigger enter Minecart Goal\n");
                // While turning, the cargo is frozen and its root sits under the cart, and the
                // camera base is part way, at 315. After the later 40 frames the camera base and
                // the player are at 270, the cargo is free, its root is back under CargoStrage,
                // and the windmill's box collider is on.
                Assert.Equal(new[] { "True", "Minecart", "(0.0, 315.0, 0.0)", "(0.0, 270.0, 0.0)", "(0.0, 270.0, 0.0)", "False", "CargoStrage", "True" }, play.Shown);
                Assert.Contains("state=CLEAR_FX", play.Last);
            }
        }

        /// <summary>Job 8: cargo that left the cart is lost at the clear, the rest exported one by one, then the result window shows every figure; the perfect flag and score are saved.</summary>
        [Fact]
        public void ClearExportsCargoAndTheResultWindowShowsAndSavesTheFigures()
        {
            using (var play = new Play())
            {
                const string figures = "show NumberStage NumberDisplay dispNum\nshow NumberTime NumberDisplay dispNum\nshow NumberTimeScore NumberDisplay dispNum\n" +
                    "show NumberCube NumberDisplay dispNum\nshow NumberCubeScore NumberDisplay dispNum\nshow NumberBonus NumberDisplay dispNumFloat\n" +
                    "show NumberTotalScore NumberDisplay dispNum\nshow NewRecord Transform localScale\n";
                // The wheels build a stage score and are then stopped. One cargo enters the exit
                // area and leaves the safe area, so it is lost at the goal.
                play.Run(Play_ + "wheels 600 0 1\nframes 60\nwheels 0 0 0\ntrigger enter Cargo ExitArea\ntrigger exit Cargo SafetyArea\ntrigger enter Minecart Goal\n" +
                         "frames 6\nframes 6\nframes 60\nframes 60\nshow PerfectLogo Animator bools\n" + figures + "show NextButton SpriteRenderer color\n");
                Assert.Contains("cargo=3 safe=4", play.States[11]);
                // The figures agree with (99 + 179 × 10 + 4 × 100) × 1.6 = 3662.4, shown as 3662;
                // the perfect run's figures agree with (0 + 180 × 10 + 5 × 100) × 2 = 4600.
                Assert.Equal(new[] { "", "99", "179", "10", "4", "100", "1.6", "3662", "(1.0, 1.0, 1.0)", "RGBA(1.00, 1.00, 1.00, 1.00)" }, play.Shown);
                Assert.Equal("3662", play.Pref("zenvitra_RankingScore00"));
                Assert.Null(play.Pref("zenvitra_RankingPerfect0"));
                play.Run(Play_ + "trigger enter Minecart Goal\nframes 120\nshow PerfectLogo Animator bools\n" + figures);
                Assert.Equal(new[] { "Activate=True", "0", "180", "10", "5", "100", "2", "4600", "(1.0, 1.0, 1.0)" }, play.Shown);
                Assert.Equal("1", play.Pref("zenvitra_RankingPerfect0"));
                // The second run's 4600 takes the first ranking place and pushes the earlier 3662
                // down one.
                Assert.Equal("4600", play.Pref("zenvitra_RankingScore00"));
                Assert.Equal("3662", play.Pref("zenvitra_RankingScore01"));
            }
        }

        [Fact]
        public void NextStageMovesOnAndIsGreyedOnTheLastStage()
        {
            using (var play = new Play())
            {
                play.Run(Play_ + "trigger enter Minecart Goal\nframes 120\ntap NextButton\nframes 70\nframes 180\nshow Stage2(Clone) StageControl m_RotateSpeed\n" +
                         "trigger enter Minecart Goal\nframes 120\nshow NextButton SpriteRenderer color\nshow NextButton GUI_Button enabled\ntap NextButton\nframes 70\n");
                Assert.Contains("state=PLAY", play.States[9]);
                Assert.Contains(" stage=1 ", play.Last);
                // Stage2 turns at 90. On the stage with no successor the next button is grey at
                // half brightness and its button script is off, so the tap leaves the state in
                // CLEAR.
                Assert.Equal(new[] { "90", "RGBA(0.50, 0.50, 0.50, 1.00)", "False" }, play.Shown);
                Assert.Contains("state=CLEAR ", play.Last);
            }
        }

        /// <summary>Job 9: the game over saves the raw stage score under the player's name.</summary>
        [Fact]
        public void GameOverSavesTheRawScoreUnderThePlayersName()
        {
            using (var play = new Play())
            {
                play.SetPref("zenvitra_PlayerName", "bob");
                play.Run(Play_ + "wheels 300 600 1\nframes 60\nmessage DebugManager ForceTimeUp\nframes 400\n");
                Assert.Contains("windows=[GameOverWindow]", play.Last);
                Assert.Equal("bob", play.Pref("zenvitra_RankingName00"));
                // The saved score is the score field cut at its decimal point, so 123.4 would be
                // saved as 123.
                Assert.Equal(Field(play.Last, "score").Split('.')[0], play.Pref("zenvitra_RankingScore00"));
            }
        }

        /// <summary>Job 10: score from the faster grounded wheel in PLAY; the displays show score, time rounded up and safe cargo.</summary>
        [Fact]
        public void ScoreGrowsWithTheFasterGroundedWheelAndTheDisplaysShowIt()
        {
            using (var play = new Play())
            {
                play.Run(Play_ + "wheels 300 600 1\nframes 60\nwheels 900 900 0\nframes 60\nframes 1\nshow Score NumberDisplay dispNum\n" +
                         "show Time NumberDisplay dispNum\nshow SafeCargo NumberDisplay dispNum\nshow Score Transform childCount\n");
                string[] s = play.States;
                // The score stays at 100 because the later, faster wheel setting is not grounded;
                // the displayed time, 178 for 177.4, is rounded up.
                Assert.Equal("100", Field(s[6], "score"));
                Assert.Equal("100", Field(s[8], "score"));
                Assert.Equal(new[] { "99", "178", "5", "2" }, play.Shown);
                Assert.Equal("177.4", Field(s[9], "time"));
            }
        }

        /// <summary>Job 11: cargo in and out of the safe area, pulled back, the ground timer, the exit area and the landing sound.</summary>
        [Fact]
        public void CargoIsSafeInTheCartPulledBackAndDeletedOnTheGround()
        {
            using (var play = new Play())
            {
                play.Run(Play_ + "show Minecart Transform position\ntrigger exit Cargo SafetyArea\nshow Cargo Cargo isSafe\nshow Cargo Transform position\n" +
                         "trigger enter Cargo SafetyArea\nshow Cargo Cargo isSafe\ntrigger enter Cargo ExitArea\ntrigger exit Cargo SafetyArea\n" +
                         "collision enter Cargo Ground\nframes 120\nframes 60\nframes 1\n");
                Assert.Equal("False", play.Shown[1]);
                Assert.Equal("(0.0, 0.5, 0.0)", play.Shown[2]);
                Assert.Equal("True", play.Shown[3]);
                string[] s = play.States;
                // After the ground contact and 120 frames the cargo is still counted and the
                // landing sound plays; only after the further frames is it gone, leaving four.
                Assert.Contains("cargo=5 safe=4", s[s.Length - 4]);
                Assert.Contains("impact_fall_w_vaccine_a_01", s[s.Length - 4]);
                Assert.Contains("cargo=5 ", s[s.Length - 3]);
                Assert.Contains("cargo=4 safe=4", s[s.Length - 1]);
            }
        }
    }
}
