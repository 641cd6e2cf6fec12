/*
 * Drives the game through text commands to check what a run does at the finish: the dance, the
 * sounds, the stars and high score shown, what is saved across a restart, the Play Games scores
 * and achievements reported, and the leaderboard picked by difficulty. Points are not earned by
 * collecting coins. They are written straight onto GameManager's Score after Play, and
 * RunInToTheFinish then drops the runner just short of the finish. RestartOnTheSeededRoad reseeds
 * the random generator before Restart, so the rebuilt road, and so the finish position, matches
 * from one restart to the next.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Common;
using GooglePlayGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FinishTests : GameTest
    {
        /// <summary>Sets the runner down on the road just before the finish line and lets it run in; on
        /// the seeded road no coin lies on the way. The whole road of a level up to 10 is built at once.</summary>
        private void RunInToTheFinish()
        {
            // The finish tile is taken as the parent of the object tagged as the finish item.
            var finish = GameObject.FindGameObjectWithTag(ItemTags.FinishItem).transform.parent;
            // Six units back along z, so the runner meets the finish straight ahead while running
            // forward.
            Runner.transform.position = finish.position - Vector3.forward * 6;
            // One second of running is enough to cover those six units.
            Do("click Start", "wait 1");
            // A run that ends any other way, such as off the road, fails the calling test here.
            Assert.Equal(GameState.EndLevel, GameManager.instance.State);
        }

        /// <summary>Quits and starts again, with the road of the base's seed.</summary>
        private void RestartOnTheSeededRoad()
        {
            // The same seed the base constructor sets, so every restarted road is laid out like
            // the first one.
            UnityEngine.Random.Generator = new System.Random(7);
            Restart();
        }

        /// <summary>Starts the level from the Start screen with the run's points set, and finishes it.</summary>
        private void FinishLevel(int level, int points)
        {
            RestartOnTheSeededRoad();
            // Set on the live settings after the restart, so Play opens this level.
            GameManager.instance.Settings.LastLevel = level;
            Do("click Play");
            // Only the run's total is set; callers check it against the reported score and the
            // achievement goals.
            GameManager.instance.Score.Points = points;
            RunInToTheFinish();
        }

        /// <summary>
        /// Returns the part of the level list's screen text between the "1 Level" and "2 Level"
        /// labels, so star images can be checked for level 1 alone; if either label is missing,
        /// IndexOf gives -1 and Substring throws.
        /// </summary>
        private string LevelOneButton()
        {
            Do("click Settings", "click SelectLevel", "wait 0.1");
            var screen = Screen;
            var start = screen.IndexOf("\"1 Level\"", StringComparison.Ordinal);
            return screen.Substring(start, screen.IndexOf("\"2 Level\"", StringComparison.Ordinal) - start);
        }

        [Fact]
        public void FinishingALevelDancesRecordsTheRunAndSkipStartsTheNextLevel()
        {
            Start();
            Do("click Play");
            // 11 of the level's 34 coin points, as a run that picks up 11 coins would have.
            var score = GameManager.instance.Score;
            // The seeded level 1 road's maximum, which the star thresholds in the comment below
            // are measured against.
            Assert.Equal(34, score.CurrentLevelMaxPoint);
            // Both the run total and the level's points are set, as picking up 11 coins would set
            // both.
            score.LevelPoints = score.Points = 11;
            RunInToTheFinish();

            var animator = Runner.GetComponent<Animator>();
            // Reaching the finish sets the animator's Dance flag, with DanceType 1.
            Assert.True(animator.GetBool("Dance"));
            Assert.Equal(1f, animator.GetFloat("DanceType"));
            var output = Output.ToString();
            // The two lines must appear together and in this order: the music stops, then the
            // finish sound plays.
            Assert.Contains("audio: stop MusicManager\nsound: Finish\n", output);
            // With no difficulty chosen the score goes to the Normal board.
            Assert.Contains("playgames: score 11 to LEADERBOARD_NORMAL_ID", output);
            // 11 of 34 points shows three stars (over 10, 20 and 25 percent) and a new high score.
            var screen = Screen;
            Assert.Contains("image ImageStar3", screen);
            Assert.Contains("text HighScoreText: \"New high score!\"", screen);
            Assert.Contains("button SkipButton \"Skip\"", screen);

            // Skip opens the NextLevel screen at once, with the level-up sound as the latest
            // output.
            Do("click Skip");
            Assert.Contains("== NextLevel ==", Screen);
            Assert.Contains("text LevelNumber: \"2\"", Screen);
            Assert.EndsWith("sound: LevelUp", Output.ToString().TrimEnd());
            // After one second the NextLevel screen is still up; by 1.1 seconds the Game scene has
            // taken over.
            Do("wait 1");
            Assert.Contains("== NextLevel ==", Screen);
            Do("wait 0.1");
            // The new level waits to be started rather than running at once.
            Assert.StartsWith("== Game ==\nlevel 2, state NotStart", Screen);
            // The new road's maximum counts its own coins only.
            Assert.Equal(GameObject.FindGameObjectsWithTag(ItemTags.CoinItem).Length, GameManager.instance.Score.CurrentLevelMaxPoint);

            // Saved: level 2 reached, the high score, and one star for level 1 (over 20 percent only).
            Restart();
            var settings = GameManager.instance.Settings;
            // The three saved values are compared together as one tuple.
            Assert.Equal((2, 2, 11), (settings.MaxLevel, settings.LastLevel, settings.HighScore));
            var button = LevelOneButton();
            Assert.Contains("image ImageStar1", button);
            Assert.Contains("image ImageStarEmpty2", button);
        }

        [Fact]
        public void ReplayingALevelWithFewerStarsKeepsItsBestResultAfterRestart()
        {
            Start();
            Do("click Play");
            var score = GameManager.instance.Score;
            // Full points for the level, so the first finish earns three stars.
            score.LevelPoints = score.Points = score.CurrentLevelMaxPoint;
            RunInToTheFinish();

            RestartOnTheSeededRoad();
            // Level 1 is replayed from the level list, this time with no points set.
            Do("click Settings", "click SelectLevel", "wait 0.1", "click 1 Level");
            RunInToTheFinish();
            // The replay finishes with zero points.
            Assert.Equal(0, GameManager.instance.Score.Points);

            Restart();
            var button = LevelOneButton();
            // The three stars from the first run survive the zero-point replay, and no empty star
            // is drawn.
            Assert.Contains("image ImageStar3", button);
            Assert.DoesNotContain("ImageStarEmpty", button);
            // The high score stays at 34, the first run's full points.
            Assert.Equal(34, GameManager.instance.Settings.HighScore);
        }

        [Fact]
        public void FinishingReportsTheAchievementsReachedAndNothingWhenNotSignedIn()
        {
            // Level 9 and 49 points each fall one short of the lowest goals (level 10, 50 points),
            // so only the score is reported.
            FinishLevel(9, 49);
            Assert.Equal(new[] { ("LEADERBOARD_NORMAL_ID", 49L) }, PlayGamesPlatform.Instance.Scores);
            Assert.Empty(PlayGamesPlatform.Instance.Achievements);

            // Level 10 and 50 points reach both goals, and these two achievements are reported in
            // this order.
            FinishLevel(10, 50);
            Assert.Equal(new[] { "ACHIEVEMENT_FRESH_RECRUIT_ID", "ACHIEVEMENT_GOOD_ID" }, PlayGamesPlatform.Instance.Achievements);
            Assert.Contains("playgames: achievement ACHIEVEMENT_GOOD_ID unlocked", Output.ToString());

            PlayGamesPlatform.SignInSucceeds = false;
            // Output is cleared so the checks below see only the signed-out run.
            Output.GetStringBuilder().Clear();
            // 1000 points would reach every point goal, yet nothing is reported when sign-in
            // fails.
            FinishLevel(10, 1000);
            Assert.Contains("playgames: sign-in failed", Output.ToString());
            Assert.DoesNotContain("playgames: score", Output.ToString());
            Assert.DoesNotContain("playgames: achievement", Output.ToString());
        }

        [Fact]
        public void EachAchievementUnlocksWhenItsValueReachesItsGoal()
        {
            Start();
            var goals = new[]
            {
                (50, 0, "FRESH_RECRUIT"), (100, 0, "LEVEL_RECRUIT"), (200, 0, "EXPERIENCED_RECRUIT"), (300, 0, "VETERAN"),
                (500, 0, "BORN_TO_WIN"), (1000, 0, "INVINCIBLE"), (0, 10, "GOOD"), (0, 15, "GREAT"),
                (0, 20, "INCREDIBLE"), (0, 50, "FANTASTIC"), (0, 100, "GEE_GOLLY"),
            };
            // Read after each call, since this list grows as achievements unlock.
            var unlocked = PlayGamesPlatform.Instance.Achievements;
            foreach (var (points, level, name) in goals)
            {
                var id = $"ACHIEVEMENT_{name}_ID";
                // One below the goal; Math.Max keeps the unused value at 0 rather than -1.
                GameManager.instance.UpdateScore(Math.Max(points - 1, 0), Math.Max(level - 1, 0));
                Assert.DoesNotContain(id, unlocked);
                GameManager.instance.UpdateScore(points, level);
                // The goals are ordered so that each step unlocks exactly its own achievement,
                // which is then the newest entry.
                Assert.Equal(id, unlocked.Last());
            }
            // Every goal unlocked once, with nothing extra added along the way.
            Assert.Equal(goals.Length, unlocked.Count);
        }

        [Fact]
        public void ScoresAndTheLeaderboardFollowTheDifficulty()
        {
            foreach (var difficulty in new[] { "Easy", "Normal", "Hard" })
            {
                // For example, "Hard" gives LEADERBOARD_HARD_ID.
                var board = $"LEADERBOARD_{difficulty.ToUpperInvariant()}_ID";
                RestartOnTheSeededRoad();
                // The difficulty is chosen on the Settings screen before Play starts the level.
                Do("click Settings", $"set DifficultyDropdown {difficulty}", "click Play");
                RunInToTheFinish();
                // Scores holds only this run's entry; no coin lies on the way, so the score is
                // zero.
                Assert.Equal(new[] { (board, 0L) }, PlayGamesPlatform.Instance.Scores);
                Restart();
                Do("click Leaderboard");
                // After a restart the saved difficulty still decides which board the Leaderboard
                // button opens.
                Assert.EndsWith($"playgames: leaderboard {board} shown", Output.ToString().TrimEnd());
            }
        }
    }
}
