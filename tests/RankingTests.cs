/*
 * Calls Ranking directly, filling one stage's ten places with 1000 down to 100 and checking where
 * new scores land. The shared collection keeps these tests from running in parallel with the other
 * in-process class.
 */
using UnityEngine;
using Xunit;
using zenvitra;

namespace Tests
{
    [Collection("in process")]
    public class RankingTests
    {
        /// <summary>Job 17: a new score goes in at its place with its name, the tenth drops off.</summary>
        [Fact]
        public void NewScoreTakesItsPlaceAndPushesTheTenthOff()
        {
            PlayerPrefs.UseFile(null);
            for (int i = 0; i < Ranking.rankNum; i++) Ranking.SetScore(2, 1000 - i * 100, "p" + i);
            // 750 beats 700 but not 800, so it ranks 4th, counting from 1.
            Assert.Equal(4, Ranking.GetRank(2, 750));

            Ranking.SetScore(2, 750, "new");

            var scores = new int[10];
            var names = new string[10];
            Ranking.LoadScore(2, scores, names);
            Assert.Equal(new[] { 1000, 900, 800, 750, 700, 600, 500, 400, 300, 200 }, scores);
            Assert.Equal(new[] { "p0", "p1", "p2", "new", "p3", "p4", "p5", "p6", "p7", "p8" }, names);
            Assert.Equal(1000, Ranking.GetHighScore(2));
            // Stage 1 was never filled here and reports 0.
            Assert.Equal(0, Ranking.GetHighScore(1));
        }

        [Fact]
        public void EqualScoreRanksBelowAndAScoreBeatingNoneGetsTheLastPlace()
        {
            PlayerPrefs.UseFile(null);
            for (int i = 0; i < Ranking.rankNum; i++) Ranking.SetScore(0, 1000 - i * 100, "p" + i);
            Assert.Equal(2, Ranking.GetRank(0, 1000));
            // A tie ranks below the score it equals. A score of 50 beats none yet still gets
            // rankNum, and saving it leaves it out of the list.
            Assert.Equal(Ranking.rankNum, Ranking.GetRank(0, 50));
            Ranking.SetScore(0, 50, "low");
            var scores = new int[10];
            var names = new string[10];
            Ranking.LoadScore(0, scores, names);
            Assert.DoesNotContain("low", names);
        }
    }
}
