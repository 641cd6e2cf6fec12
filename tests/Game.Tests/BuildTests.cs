/*
 * Checks two parts of the game's setup. The first test runs WayCreator over 400 seeds and checks
 * that each path opens straight, ends with Finish and turns back from every sideways stretch.
 * Where the random stretch ends on a direction in Closing, it also checks the exact pieces
 * appended after it. The second test changes every saved setting, saves, restarts and reads them
 * back.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Common;
using Assets.Scripts.World;
using Xunit;

namespace Game.Tests
{
    public class BuildTests : GameTest
    {
        /// <summary>
        /// Maps the last piece of the random stretch to the pieces that must follow it. For
        /// example, ShortForwardLeft must be followed by ShortForwardCenter, Forward, Finish.
        /// </summary>
        private static readonly Dictionary<Direction, Direction[]> Closing = new Dictionary<Direction, Direction[]>
        {
            [Direction.Forward] = new[] { Direction.Forward, Direction.Finish },
            [Direction.ForwardUp] = new[] { Direction.Forward, Direction.Finish },
            [Direction.LeftToForward] = new[] { Direction.Forward, Direction.Finish },
            [Direction.ShortForwardLeft] = new[] { Direction.ShortForwardCenter, Direction.Forward, Direction.Finish },
            [Direction.ShortForwardCenter] = new[] { Direction.Forward, Direction.Finish },
            [Direction.LeftHorizontal] = new[] { Direction.LeftToForward, Direction.Finish },
            [Direction.RightHorizontalUp] = new[] { Direction.RightToForward, Direction.Finish },
            [Direction.ShortLeftHorizontalCenter] = new[] { Direction.LeftToForward, Direction.Forward, Direction.Finish },
            [Direction.ShortRightHorizontalLeft] = new[] { Direction.ShortRightHorizontalCenter, Direction.RightToForward, Direction.Forward, Direction.Finish },
        };

        [Fact]
        public void WayCreatorOpensStraightAndClosesEveryStretchIntoTheFinish()
        {
            var seen = new HashSet<Direction>();
            for (var seed = 0; seed < 400; seed++)
            {
                UnityEngine.Random.Generator = new System.Random(seed);
                // Lengths run from 3 to 22. For example, seed 7 gives length 10, so the stretch's
                // last piece is way[13] and the tail starts at way[14].
                var length = 3 + seed % 20;
                var way = new WayCreator().Generate(length);

                Assert.All(way.Take(5), d => Assert.Equal(Direction.Forward, d));
                var last = way[4 + length - 1];
                var tail = way.Skip(4 + length).ToList();
                Assert.Equal(Direction.Finish, tail.Last());
                // Last pieces not in the table are only checked for ending in Finish.
                if (Closing.TryGetValue(last, out var expected))
                {
                    seen.Add(last);
                    Assert.Equal(expected, tail);
                }
                // Walking the pieces, every sideways stretch has turned back before the finish.
                var heading = Direction.Forward;
                foreach (var d in way)
                {
                    if (d == Direction.ForwardToLeft || d == Direction.ForwardToRight) heading = d;
                    if (d == Direction.LeftToForward || d == Direction.RightToForward) heading = Direction.Forward;
                }
                Assert.Equal(Direction.Forward, heading);
            }
            // At least 6 of the 9 closing cases must come up across the 400 seeds, so the exact
            // tail checks are not left empty.
            Assert.True(seen.Count >= 6, "the seeds reach most closing cases");
        }

        [Fact]
        public void SavedSettingsComeBackAfterPlayerPrefsAreReadAgain()
        {
            Start();
            var settings = GameManager.instance.Settings;
            settings.SoundMode = SoundMode.SoundOff;
            settings.MusicMode = SoundMode.SoundOff;
            settings.MusicVolume = 0.25f;
            settings.ControlType = ControlTypes.Buttons;
            settings.PlayerType = PlayerTypes.Type3;
            settings.Difficulty = Difficulties.Hard;
            settings.MaxLevel = 12;
            settings.LastLevel = 7;
            settings.Language = "Ger";
            // Every value is set before SaveSettings, so one save covers them all.
            settings.SaveSettings();

            Restart();

            // The settings are fetched again after Restart, so the values come from the instance
            // now current and not from the one that saved them.
            settings = GameManager.instance.Settings;
            Assert.Equal(SoundMode.SoundOff, settings.SoundMode);
            Assert.Equal(SoundMode.SoundOff, settings.MusicMode);
            Assert.Equal(0.25f, settings.MusicVolume);
            Assert.Equal(ControlTypes.Buttons, settings.ControlType);
            Assert.Equal(PlayerTypes.Type3, settings.PlayerType);
            Assert.Equal(Difficulties.Hard, settings.Difficulty);
            Assert.Equal(12, settings.MaxLevel);
            Assert.Equal(7, settings.LastLevel);
            Assert.Equal("Ger", settings.Language);
        }
    }
}
