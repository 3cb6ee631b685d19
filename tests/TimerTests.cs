/*
 * Steps submit.GameTimer and zenvitra.GameTimer with a fixed Time.deltaTime of 0.4 and checks each
 * update result and the kept time. Time.deltaTime is global, hence the in-process collection.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The timers that every fade, wait and limit rests on.</summary>
    [Collection("in process")]
    public class TimerTests
    {
        /// <summary>
        /// Calls update n times and returns every result in call order.
        /// </summary>
        static bool[] Steps(System.Func<bool> update, int n)
        {
            var result = new bool[n];
            for (int i = 0; i < n; i++) result[i] = update();
            return result;
        }

        [Fact]
        public void LauncherTimerKindsEndHoldLoopCarryOverAndTurnBack()
        {
            Time.deltaTime = 0.4f;
            var normal = new submit.GameTimer(1f);
            // 0.4, 0.8, 1.2: the third step passes 1, and from then on the plain timer reports
            // true on each call with its rate held at 1.
            Assert.Equal(new[] { false, false, true, true }, Steps(normal.Update, 4));
            Assert.Equal(1f, normal.timeRate);

            var once = new submit.GameTimer(1f, submit.GameTimer.TYPE.ONE_SHOT);
            Assert.Equal(new[] { false, false, true, false }, Steps(once.Update, 4));

            var loop = new submit.GameTimer(1f, submit.GameTimer.TYPE.LOOP);
            Assert.Equal(new[] { false, false, true, false }, Steps(loop.Update, 4));
            Assert.Equal(0.4f, loop.leftTime, 3);

            var smooth = new submit.GameTimer(1f, submit.GameTimer.TYPE.LOOP_SMOOTH);
            Assert.Equal(new[] { false, false, true, false }, Steps(smooth.Update, 4));
            // At 1.2 the plain loop restarts from zero, so one step later it holds 0.4; the smooth
            // loop keeps the 0.2 overshoot and holds 0.6.
            Assert.Equal(0.6f, smooth.leftTime, 3);

            var pingPong = new submit.GameTimer(1f, submit.GameTimer.TYPE.LOOP_PINGPONG);
            // Ping-pong traced: 0.4, 0.8, end at 1.0, then 0.6, 0.2, end at 0.0, then 0.4; each
            // end returns true once.
            Assert.Equal(new[] { false, false, true, false, false }, Steps(pingPong.Update, 5));
            Assert.Equal(0.2f, pingPong.timeRate, 3);
            Assert.Equal(new[] { true, false }, Steps(pingPong.Update, 2));
            Assert.Equal(0.4f, pingPong.timeRate, 3);

            var zero = new submit.GameTimer(0f, submit.GameTimer.TYPE.ONE_SHOT);
            Assert.Equal(new[] { true, false }, Steps(zero.Update, 2));
            zero.Reset();
            Assert.True(zero.Update());
        }

        [Fact]
        public void GameTimerClampsLoopsAndRunsBackwards()
        {
            Time.deltaTime = 0.4f;
            var timer = new zenvitra.GameTimer(1f);
            Assert.Equal(new[] { false, false, true, true }, Steps(timer.update, 4));
            Assert.Equal(1f, timer.mTimeRate);

            var looping = new zenvitra.GameTimer(1f);
            Assert.Equal(new[] { false, false, true, false }, Steps(() => looping.update(true), 4));

            var back = new zenvitra.GameTimer(1f) { mTimeCnt = 0.5f };
            // Counting down from 0.5: 0.1 gives false, -0.3 gives true and the rate stays at 0.
            Assert.Equal(new[] { false, true }, Steps(back.inverseUpdate, 2));
            Assert.Equal(0f, back.mTimeRate);
            Assert.True(new zenvitra.GameTimer(0f).update());
        }
    }
}
