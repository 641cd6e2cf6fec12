/*
 * Plays the game through text commands and frames to check the road and how it is built, runner
 * control, coins, death and respawn, the in-game buttons, ads, the help-off mode and slides. Tests
 * either start from the Start screen or use OpenGame, which loads the Game scene directly and sets
 * the level and the World's tile count before the first frame. Checks read the scene by tag
 * (Tiles, Coins, Camera), the lines in the captured Output, or the Screen text. WaitFor advances
 * in 0.05-second steps until a condition holds. Randomness follows the base class's seed unless a
 * test sets another before Start.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Common;
using Assets.Scripts.Common.Environment;
using Assets.Scripts.Player;
using Assets.Scripts.World;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class GameTests : GameTest
    {
        /// <summary>
        /// Tests index this array (first, last, Take), so they rely on tiles coming back in the
        /// order the road was built.
        /// </summary>
        private static GameObject[] Tiles => GameObject.FindGameObjectsWithTag(ItemTags.Road);

        private static GameObject[] Coins => GameObject.FindGameObjectsWithTag(ItemTags.CoinItem);

        /// <summary>
        /// The World object is looked up among the scene roots by name; Single throws if there is
        /// none or more than one.
        /// </summary>
        private static WorldManager World => EngineHost.SceneRoots().Single(g => g.name == "World").GetComponent<WorldManager>();

        private static Transform Camera => GameObject.FindGameObjectWithTag(ItemTags.MainCamera).transform;

        /// <summary>
        /// Counts whole output lines equal to the given text after trailing whitespace is trimmed,
        /// so a line that merely contains it is not counted.
        /// </summary>
        private int Count(string line) => Output.ToString().Split('\n').Count(l => l.TrimEnd() == line);

        /// <summary>Opens the Game scene straight away at a level, its World set to keep the given
        /// number of tiles before the first frame builds the road.</summary>
        private void OpenGame(int level, int tilesOnScreen)
        {
            EngineHost.Reset(DataPath);
            // LoadScene comes first so that GameManager.instance and the World exist to be set.
            EngineHost.LoadScene("Game");
            GameManager.instance.Score.Level = level;
            World.TilesOnScreen = tilesOnScreen;
            EngineHost.Frame();
        }

        private void WaitFor(Func<bool> condition, float seconds = 20)
        {
            // Stops as soon as the condition holds, so it costs at most seconds / 0.05 steps.
            for (var t = 0f; t < seconds && !condition(); t += 0.05f) Do("wait 0.05");
            // Checked once more, so a timeout fails with a message naming the limit.
            Assert.True(condition(), "waited " + seconds + " s");
        }

        /// <summary>Runs off the road to the left: the second step leaves the left lane.</summary>
        private void RunOffTheRoad() => Do("swipe left", "wait 0.6", "swipe left", "wait 1.5");

        // ---- job 6: the road ----

        [Fact]
        public void PlayBuildsTheLevelsRoadWithItsMaterialSkyCoinsAndMaximumPoints()
        {
            Start();
            Do("click Play");

            var world = World;
            var tiles = Tiles;
            // The opening tiles run straight ahead, 8 apart along z starting at 3.
            Assert.Equal(new[] { 3f, 11f, 19f, 27f }, tiles.Take(4).Select(t => t.transform.position.z));
            // The whole level 1 road is built at once, down to its finish tile.
            Assert.Equal(Direction.Finish, tiles.Last().GetComponent<BlockController>().Direction);
            // Level 1 takes the second material, sky and coin of the scene's lists.
            foreach (var tile in tiles)
            {
                var material = tile.GetComponent<Renderer>().sharedMaterial;
                // Each tile shares the Sand material, its scale chosen per tile kind.
                Assert.Equal("Sand", material.name);
                var isShort = tile.GetComponent<BlockController>().Direction.ToString().StartsWith("Short");
                // Short tiles scale the texture by 0.8 by 2; all others keep 1 by 1.
                Assert.Equal(isShort ? new Vector2(0.8f, 2f) : Vector2.one, material.mainTextureScale);
            }
            Assert.Equal("Dusk", RenderSettings.skybox.name);
            var coins = Coins;
            Assert.NotEmpty(coins);
            // One point per coin, so the level's maximum equals the coin count.
            Assert.Equal(coins.Length, GameManager.instance.Score.CurrentLevelMaxPoint);
            // Index 1 of the World's coin prefabs is the second coin, the one level 1 uses.
            var silver = world.CoinsPrefabs[1].GetComponent<CoinsController>().EffectPrefab;
            Assert.All(coins, c => Assert.Equal(silver, c.GetComponent<CoinsController>().EffectPrefab));
            // Each coin hangs 3 above a tile of a kind that carries coins.
            var carrying = new[] { Direction.Forward, Direction.LeftHorizontal, Direction.RightHorizontal, Direction.ForwardToLeft,
                Direction.ForwardToRight, Direction.LeftToForward, Direction.RightToForward };
            // 4.01 allows half a tile's width around the tile centre, and 3 above it is checked to
            // within 0.01.
            Assert.All(coins, c => Assert.Contains(tiles, t =>
                carrying.Contains(t.GetComponent<BlockController>().Direction)
                && Math.Abs(t.transform.position.x - c.transform.position.x) <= 4.01f
                && Math.Abs(t.transform.position.z - c.transform.position.z) <= 4.01f
                && Math.Abs(t.transform.position.y + 3 - c.transform.position.y) < 0.01f));
        }

        [Fact]
        public void RoadLengthGrowsAfterLevels10_20And30AndTheLooksCycleByLevel()
        {
            // Four opening tiles, the level's length, then two to four closing tiles.
            foreach (var (level, length, material, sky, coin) in new[]
                     { (10, 50, "Grass", "Dusk", 0), (11, 55, "Ice", "Night", 1), (20, 55, "Stone", "Night", 0),
                       (21, 65, "Sand", "Day", 1), (30, 65, "Grass", "Day", 0), (31, 70, "Ice", "Dusk", 1) })
            {
                // A tile count of 100 makes each of these roads be built whole on the first frame.
                OpenGame(level, 100);
                // For example, level 10 with length 50 expects 56 to 58 tiles.
                Assert.InRange(Tiles.Length, length + 6, length + 8);
                // Materials cycle with the level (Grass at 10 and 30, Ice at 11 and 31), and in
                // these rows the coin index follows the level being even or odd.
                Assert.Equal(material, Tiles[0].GetComponent<Renderer>().sharedMaterial.name);
                Assert.Equal(sky, RenderSettings.skybox.name);
                var effect = World.CoinsPrefabs[coin].GetComponent<CoinsController>().EffectPrefab;
                Assert.All(Coins, c => Assert.Equal(effect, c.GetComponent<CoinsController>().EffectPrefab));
            }
        }

        [Fact]
        public void ATileLeftBehindIsRemovedAndItsObjectReusedForANewTile()
        {
            // With only 8 tiles kept, the road is built a piece at a time as the runner advances.
            OpenGame(1, 8);
            var first = Tiles[0];
            // Exactly the 8 requested tiles exist before the run starts.
            Assert.Equal(8, Tiles.Length);
            // 3.1 seconds of running carries the runner past the first tile.
            Do("click Start", "wait 3.1");
            // Three seconds in, the first tile is gone; at four the next Forward tile reuses it.
            Assert.False(first.activeSelf);
            Do("wait 1");
            Assert.True(first.activeSelf);
            // The reused object is now placed far ahead on the road.
            Assert.True(first.transform.position.z > 60);
            // The eight first tiles and one new one: no object was made for the reused tile.
            Assert.Equal(9, World.transform.Cast<Transform>().Count());
        }

        // ---- job 7: runner control ----

        [Fact]
        public void StartButtonSetsTheRunnerGoingAndSwipesChangeLanesAndJump()
        {
            Start();
            // The tap comes while help is shown.
            Do("click Play", "tap", "wait 0.5");
            // With help shown a tap does not start the run.
            Assert.Equal(GameState.NotStart, GameManager.instance.State);
            // The runner has not moved from its start.
            Assert.Equal(0f, Runner.transform.position.z);

            Do("click Start", "wait 0.5");
            Assert.Equal(GameState.Running, GameManager.instance.State);
            // Half a second of running puts z between 7 and 8.5.
            Assert.InRange(Runner.transform.position.z, 7, 8.5);
            Assert.Contains("audio: play MusicManager", Output.ToString());

            Do("swipe up", "wait 0.2");
            // Swiping up lifts the runner within 0.2 seconds.
            Assert.True(Runner.transform.position.y > 0.5f);
            Do("wait 1");
            // It lands within another second, and the jump sound plays once.
            Assert.Equal(0f, Runner.transform.position.y, 2);
            Assert.Equal(1, Count("sound: Jump"));

            // The second swipe comes while the first lane change runs and is refused.
            Do("swipe left", "swipe left", "wait 1");
            Assert.Equal(PlayerLine.Left, Runner._currentLine);
            // Lanes sit 2.5 either side of the middle; 0.2 of drift is allowed.
            Assert.Equal(-2.5, Runner.transform.position.x, 0.2);
            // Each swipe right gets its own second, so the runner goes from Left through Middle to
            // Right.
            Do("swipe right", "wait 1", "swipe right", "wait 1");
            Assert.Equal(PlayerLine.Right, Runner._currentLine);
            Assert.Equal(2.5, Runner.transform.position.x, 0.2);
            // Changing lanes never turns the runner.
            Assert.Equal(Direction.Forward, Runner.CurrentDirection);
        }

        [Fact]
        public void ASwipeInACornerTurnsTheRunnerOntoTheLaneItIsInAndTheCameraFollows()
        {
            UnityEngine.Random.Generator = new System.Random(0); // the road bends left at z 75 and back at x -64
            Start();
            Do("click Play", "click Start");
            // Waits until the runner is inside a corner's line and that corner's middle lane
            // before swiping.
            WaitFor(() => Runner._line != null && Runner._rotateLine == PlayerLine.Middle);
            Do("swipe left", "wait 1.5");
            var runner = Runner;
            Assert.Equal(Direction.LeftHorizontal, runner.CurrentDirection);
            // After the turn the runner keeps the corner's z and runs off toward negative x.
            Assert.Equal(75f, runner.transform.position.z, 2);
            Assert.True(runner.transform.position.x < -15);
            // The camera sits 9 to 10.1 behind the runner on the +x side, level with it in z.
            Assert.InRange(Camera.position.x - runner.transform.position.x, 9, 10.1f);
            Assert.InRange(Camera.position.z - runner.transform.position.z, -1, 1);

            WaitFor(() => Runner._line != null && Runner._rotateLine == PlayerLine.Middle);
            // The second corner turns it back to Forward at x -64.
            Do("swipe right", "wait 1");
            Assert.Equal(Direction.Forward, runner.CurrentDirection);
            Assert.Equal(-64f, runner.transform.position.x, 2);
            Assert.True(runner.transform.position.z > 80);
        }

        [Fact]
        public void ControlButtonsShowOnlyInButtonsModeAndSteerTheRunner()
        {
            Start();
            Do("click Play");
            // In the default control mode no steering buttons are drawn.
            Assert.DoesNotContain("button LeftButton", Screen);
            Assert.DoesNotContain("button JumpButton", Screen);

            // Escape leaves for the menu, index 0 of the controls dropdown picks the buttons mode,
            // and Play reopens the level.
            Do("key Escape", "set ControlsDropdown 0", "click Play");
            Assert.Contains("button LeftButton", Screen);
            Assert.Contains("button RightButton", Screen);
            // LeftButton moves the runner one lane left, as a swipe does.
            Do("click Start", "click LeftButton", "wait 1");
            Assert.Equal(-2.5, Runner.transform.position.x, 0.2);
            Do("click RightButton", "wait 1", "click JumpButton", "wait 0.2");
            // RightButton brings it back to the middle, and JumpButton lifts it.
            Assert.Equal(0, Runner.transform.position.x, 0.2);
            Assert.True(Runner.transform.position.y > 0.5f);
        }

        // ---- job 8: coins ----

        [Fact]
        public void APickedCoinScoresSoundsHidesAndIsRemovedFiveSecondsLater()
        {
            Start();
            // The right lane keeps to the road for the next ten seconds.
            Do("click Play", "click Start", "swipe right");
            // Waits up to five seconds for the first coin to be picked up.
            WaitFor(() => GameManager.instance.Score.Points == 1, 5);
            Assert.Equal(1, Count("sound: Coins"));
            // The picked coin is the single one whose renderer is off; Single throws if none or
            // several are hidden.
            var coin = Coins.Single(c => !c.GetComponent<MeshRenderer>().enabled);
            Assert.False(coin.GetComponent<Collider>().enabled);
            Assert.Contains("text PointsValueLabel: \"1\"", Screen);
            Do("wait 4.5");
            // The destroyed object tests false through UnityEngine.Object's bool conversion, so
            // 4.5 seconds in it still exists and by 5.1 it is gone.
            Assert.True(coin);
            Do("wait 0.6");
            Assert.False(coin);
        }

        // ---- job 9: death and lives ----

        [Fact]
        public void OnTheGroundTheRunnerLosesALifeAndAfterTheVideoATapRespawnsItOnTheRoad()
        {
            Start();
            Do("click Play", "click Start");
            RunOffTheRoad();
            // One fall off the road takes the only life.
            Assert.Equal(0, GameManager.instance.Score.Live);
            Assert.Contains("sound: Dead", Output.ToString());
            Assert.Contains("button Watch", Screen);
            // The game is frozen while the video offer is shown.
            Assert.Equal(0f, Time.timeScale);

            // With the video loading and watched to the end, the runner gets one life back and
            // time resumes.
            Do("click Watch");
            Assert.Contains("ads: reward video shown, watched to the end", Output.ToString());
            Assert.Equal(1, GameManager.instance.Score.Live);
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("button Watch", Screen);
            // The dead text stays up until the runner taps to respawn.
            Assert.Contains("DeadText", Screen);

            // A tap within the first second after the death is ignored.
            Do("tap");
            Assert.Contains("DeadText", Screen);
            // One second later the tap is taken and the runner respawns.
            Do("wait 1", "tap");
            Assert.DoesNotContain("DeadText", Screen);
            // Back in the middle of the road tile it last touched, running along it.
            var runner = Runner;
            // Respawned within 0.6 of a tile's centre.
            Assert.Contains(Tiles, t => (t.transform.position - runner.transform.position).magnitude < 0.6f);
            Assert.Equal(Direction.Forward, runner.CurrentDirection);
            Assert.Equal(PlayerLine.Middle, runner._currentLine);
            // It is moving forward again, not standing.
            Assert.True(runner.moveDirection.z > 0);
        }

        [Fact]
        public void ARunnerDeadMidSlideRespawnsWithItsFullCapsule()
        {
            Start();
            Do("click Play", "click Start");
            var capsule = Runner.GetComponent<CharacterController>();
            // Capsule size saved before any slide shrinks it.
            var (height, center) = (capsule.height, capsule.center);
            // The slide would have ended while the runner lay dead.
            Do("swipe left", "wait 0.6", "swipe left", "swipe down", "wait 1.5", "click Watch", "wait 2", "tap");
            // The runner has respawned.
            Assert.DoesNotContain("DeadText", Screen);
            // Height and centre are back to their pre-slide values, not left shrunk.
            Assert.Equal(height, capsule.height);
            Assert.Equal(center, capsule.center);
        }

        [Fact]
        public void ClosingTheOfferAnUnfinishedVideoOrNoVideoEndTheGame()
        {
            Start();
            Do("click Play", "click Start");
            RunOffTheRoad();
            // Closing the offer goes to GameOver and leaves time running again.
            Do("click Close");
            Assert.Equal("GameOver", EngineHost.SceneName);
            Assert.Equal(1f, Time.timeScale);

            AdMobController.RewardVideoWatchedToEnd = false;
            Restart();
            Do("click Play", "click Start");
            RunOffTheRoad();
            Do("click Watch");
            // A video closed early gives no life, and the game ends.
            Assert.Contains("ads: reward video shown, closed early", Output.ToString());
            Assert.Equal("GameOver", EngineHost.SceneName);

            AdMobController.RewardVideoLoads = false;
            Restart();
            Do("click Play", "click Start");
            RunOffTheRoad();
            // With no video to offer, dying goes straight to GameOver.
            Assert.Equal("GameOver", EngineHost.SceneName);
        }

        // ---- job 11: in-game GUI ----

        [Fact]
        public void PauseStopsTimeAndMusicAndResumeStartsThemAgain()
        {
            Start();
            // Pausing 0.2 seconds into the run stops the music.
            Do("click Play", "click Start", "wait 0.2", "click Pause");
            Assert.Equal(GameState.Pause, GameManager.instance.State);
            Assert.Contains("audio: stop MusicManager", Output.ToString());
            var z = Runner.transform.position.z;
            Do("wait 1");
            // While paused, one second of frames leaves the runner where it was.
            Assert.Equal(z, Runner.transform.position.z);
            Assert.Contains("button PlayButton \"Resume\"", Screen);
            Assert.Contains("button MenuButton \"Menu\"", Screen);

            Do("click PlayButton", "wait 0.2");
            Assert.Equal(GameState.Running, GameManager.instance.State);
            // Two music starts: one when the run began, one on resume.
            Assert.Equal(2, Count("audio: play MusicManager (volume 1)"));
            Assert.True(Runner.transform.position.z > z);
            // The pause panel is gone after resuming.
            Assert.DoesNotContain("PlayButton", Screen);

            Do("click Pause", "click MenuButton");
            // Menu from the pause panel opens the Settings scene.
            Assert.Equal("Settings", EngineHost.SceneName);
        }

        [Fact]
        public void TheSoundButtonsSwitchTheSoundAndEscapeLeavesForTheMenu()
        {
            Start();
            // Clicking SoundButtonOn turns the sound off and swaps in the off button.
            Do("click Play", "click SoundButtonOn");
            Assert.Equal(SoundMode.SoundOff, GameManager.instance.Settings.SoundMode);
            Assert.Contains("button SoundButtonOff", Screen);
            Assert.DoesNotContain("button SoundButtonOn", Screen);
            // Click sounds so far, counted before the clicks made with sound off.
            var clicks = Count("sound: Click");
            Do("click Start", "click SoundButtonOff");
            // Neither click made with sound off plays a click, and SoundButtonOff turns the sound
            // back on.
            Assert.Equal(clicks, Count("sound: Click"));
            Assert.Equal(SoundMode.SoundOn, GameManager.instance.Settings.SoundMode);
            Do("click Pause", "click PlayButton");
            // Pause and PlayButton each play one click now that the sound is on.
            Assert.Equal(clicks + 2, Count("sound: Click"));

            Do("key Escape");
            Assert.Equal("Settings", EngineHost.SceneName);
        }

        // ---- job 14: ads ----

        [Fact]
        public void AnInterstitialIsShownAtEachLevelStartOnlyWhenOnline()
        {
            Start();
            Do("click Play");
            // Offline, no interstitial is shown, yet AdClosed is still true.
            Assert.Equal(0, Count("ads: interstitial shown and closed"));
            Assert.True(GameManager.instance.AdClosed);

            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // Online, each of the two Play clicks shows one interstitial.
            Do("key Escape", "click Play", "key Escape", "click Play");
            Assert.Equal(2, Count("ads: interstitial shown and closed"));
            // Each interstitial also logs one analytics event.
            Assert.Equal(2, Count("analytics: event ShowAds / com.example.princesstemplerun NextLevel"));
            Assert.True(GameManager.instance.AdClosed);
        }

        // ---- issue 4 ----

        [Fact]
        public void WithHelpOffATapStartsTheRunAndSwipesSteerInTapScreenMode()
        {
            Start();
            // Help is switched off, then the level is left and reopened so the new setting takes
            // effect.
            Do("click Play", "set HelpToggle off", "click Start", "key Escape", "click Play");
            // With help off neither the Start button nor the steering buttons are drawn.
            Assert.DoesNotContain("button Start", Screen);
            Assert.DoesNotContain("button LeftButton", Screen);

            // A tap alone starts the run.
            Do("tap", "wait 0.5");
            Assert.Equal(GameState.Running, GameManager.instance.State);
            Assert.True(Runner.transform.position.z > 5);
            Do("swipe right", "wait 1");
            Assert.Equal(PlayerLine.Right, Runner._currentLine);
            Do("swipe left", "wait 1");
            Assert.Equal(PlayerLine.Middle, Runner._currentLine);
            Do("swipe up", "wait 0.2");
            Assert.True(Runner.transform.position.y > 0.5f);
            Do("wait 1", "swipe down");
            // Swiping down after landing starts a slide.
            Assert.Contains("sound: Slide", Output.ToString());
        }

        [Fact]
        public void ASlideEndsAfterTwoSecondsWithTheCapsuleAsBefore()
        {
            Start();
            Do("click Play", "click Start");
            var capsule = Runner.GetComponent<CharacterController>();
            var (height, center) = (capsule.height, capsule.center);
            Do("swipe down");
            // A slide shrinks the capsule's height and centre to a third of their values.
            Assert.Equal(height / 3, capsule.height, 3);
            Assert.Equal(center / 3, capsule.center);
            Do("wait 1.9");
            Assert.Equal(height / 3, capsule.height, 3);
            // The slide has ended by 2.1 seconds, restoring both values exactly.
            Do("wait 0.2");
            Assert.Equal(height, capsule.height);
            Assert.Equal(center, capsule.center);
            Do("swipe down");
            // A second slide plays the slide sound again and shrinks the capsule again.
            Assert.Equal(2, Count("sound: Slide"));
            Assert.Equal(height / 3, capsule.height, 3);
        }

        [Fact]
        public void ARunnerRespawnedOnAClimbingSidewaysTileFacesAlongIt()
        {
            Start();
            Do("click Play", "click Start");
            // A climbing tile off to the side; the runner is set on its top, runs off its edge
            // onto the ground, takes the video's life and taps.
            var tile = Object.Instantiate(Play.Scenes.Tile(Direction.LeftHorizontalUp), new Vector3(-40, 0, 0), Quaternion.Euler(0, -90, 0));
            var livePoint = tile.GetComponent<BlockController>().LivePoint.transform.position;
            // The runner is set at the tile's LivePoint x, at ground height, just before z 0.
            Runner.transform.position = new Vector3(livePoint.x, 0, -3);
            // Waits for the fall, takes the video's life, lets the ignored first second pass, then
            // taps.
            Do("wait 1.5", "click Watch", "wait 1.1", "tap", "wait 0.1");
            var runner = Runner;
            Assert.Equal(Direction.LeftHorizontal, runner.CurrentDirection);
            // The runner faces negative x, along the tile's Horizontal direction.
            Assert.Equal(-1f, runner.transform.forward.x, 2);
            // It has already run past the LivePoint along that direction.
            Assert.True(runner.transform.position.x < livePoint.x);
        }
    }
}
