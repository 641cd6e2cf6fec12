/*
 * Drives the menu scenes through the GameTest harness: each test seeds PlayerPrefs, calls Start or
 * Restart with an optional scene name, replays input commands through Do, and then checks the text
 * dump in Screen and the log in Output. Part cuts one element and its indented children out of
 * that dump, so an assertion can look at a single button, and Count counts regex matches. Saved
 * values are written before Restart so the scene starts from them, and a second Restart checks
 * what the menus saved.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The menus: start, the Start screen, Settings, languages, level select and menu swipes.</summary>
    public class MenuTests : GameTest
    {
        /// <summary>The screen line that starts with head, with the lines of its children.</summary>
        private string Part(string head)
        {
            // Finds the first line whose trimmed text starts with head and takes its indentation.
            // It then keeps the following lines for as long as they are indented deeper: for "
            // button A", "    image B", "  button C" it returns the first two lines. Only the
            // first match counts, so a head must be specific enough to be unique on the screen.
            var lines = Screen.Split('\n');
            var i = Array.FindIndex(lines, l => l.TrimStart().StartsWith(head));
            Assert.True(i >= 0, $"'{head}' is on the screen");
            var indent = lines[i].Length - lines[i].TrimStart().Length;
            // The head line is put back in front, so the result always begins with the matched
            // element, even when it has no children.
            return string.Join("\n", lines.Skip(i + 1).TakeWhile(l => l.Length - l.TrimStart().Length > indent).Prepend(lines[i]));
        }

        /// <summary>
        /// pattern is a regular expression, so literal parentheses must be escaped, as in the
        /// locked-level count below.
        /// </summary>
        private static int Count(string pattern, string text) => Regex.Matches(text, pattern).Count;

        private void AssertScene(string scene) => Assert.StartsWith($"== {scene} ==", Screen);

        // ---- 1. start ----

        [Fact]
        public void StartMakesEachManagerOnceAndLoadsTheSavedSettingsAndLanguage()
        {
            // German and silent sound are saved before the first Restart, so the title is
            // translated and no click sound may appear anywhere in the run.
            PlayerPrefs.SetString("Language", "Ger");
            PlayerPrefs.SetString("SoundMode", "SoundOff");
            Restart();

            Assert.Contains("text Title: \"Straßenläufer\"", Screen);
            // Every menu scene is visited before Game, and each manager must still exist as
            // exactly one clone among the scene roots afterwards.
            Do("click Settings", "click SelectLevel", "wait 0.1", "click Menu", "click Play");
            AssertScene("Game");
            foreach (var manager in new[] { "GameManager", "SoundManager", "LanguageManager" })
                Assert.Single(EngineHost.SceneRoots(), g => g.name == manager + "(Clone)");
            Assert.Equal(1, Count("playgames: sign-in succeeded", Output.ToString()));
            Assert.Contains("analytics: screen com.example.princesstemplerun SelectLevel", Output.ToString());
            Assert.DoesNotContain("sound: Click", Output.ToString());
        }

        // ---- 2. the Start screen ----

        [Fact]
        public void StartScreenButtonsRateShowTheLeaderboardAndOpenTheirScreens()
        {
            // Rate and Leaderboard both keep the Start scene, and each gives one click sound,
            // hence the count of two.
            Start();
            Do("click Rate", "click Leaderboard");
            AssertScene("Start");
            Assert.Contains("url: market://details?id=com.example.princesstemplerun", Output.ToString());
            Assert.Contains("playgames: leaderboard LEADERBOARD_NORMAL_ID shown", Output.ToString());
            Assert.Equal(2, Count("sound: Click", Output.ToString()));
            Do("click Settings");
            AssertScene("Settings");
            Restart();
            Do("click Exit");
            AssertScene("EndGame");
            Restart();
            Do("click Play");
            AssertScene("Game");
        }

        [Fact]
        public void EscapeAndTheMenuKeyOpenTheMenu()
        {
            // Both keys open Settings from Start without quitting, while on the GameOver screen
            // the Menu key quits.
            foreach (var key in new[] { "key Escape", "key Menu" })
            {
                Restart();
                Do(key);
                AssertScene("Settings");
                Assert.DoesNotContain("quit", Output.ToString());
            }
        }

        // ---- 3. Settings ----

        [Fact]
        public void SettingsChangedAndLeftByPlayComeBackAfterARestart()
        {
            // MaxLevel 20 unlocks PlayerType3, so clicking it selects it instead of being ignored.
            PlayerPrefs.SetInt("MaxLevel", 20);
            Restart();
            // Clicking a button named On switches that setting off, so the reloaded screen shows
            // the Off buttons.
            Do("click Settings", "click SoundButtonOn", "click MusicButtonOn", "set VolumeSlider 0.3",
                "set ControlsDropdown Buttons", "set DifficultyDropdown Hard", "click PlayerType3", "click Play");
            AssertScene("Game");

            Restart("Settings");
            Assert.Contains("button SoundButtonOff", Screen);
            Assert.Contains("button MusicButtonOff", Screen);
            Assert.DoesNotContain("button SoundButtonOn", Screen);
            Assert.Contains("slider VolumeSlider: 0.3", Screen);
            Assert.Contains("dropdown ControlsDropdown: Buttons", Screen);
            Assert.Contains("dropdown DifficultyDropdown: Hard", Screen);
            Assert.Contains("SelectedImage", Part("button PlayerType3"));
            Assert.DoesNotContain("SelectedImage", Part("button PlayerType1"));

            // Sound off: the clicks are silent; switched on again, they are heard.
            var before = Output.ToString().Length;
            Do("click MusicButtonOff", "click SoundButtonOff", "click MusicButtonOn");
            // Output is cut at the length it had before these clicks, so only these three clicks
            // are counted, and exactly one of them is heard.
            Assert.Equal(1, Count("sound: Click", Output.ToString().Substring(before)));
        }

        [Fact]
        public void SettingsAreSavedWhenLeftByExitEscapeTheMenuKeyOrASwipeUp()
        {
            // Every way out uses its own volume, so a value saved by an earlier pass cannot make a
            // later pass succeed. All four ways lead to EndGame.
            foreach (var (way, volume) in new[] { ("click Exit", "0.2"), ("key Escape", "0.4"), ("key Menu", "0.6"), ("swipe up", "0.8") })
            {
                Restart("Settings");
                Do("set VolumeSlider " + volume, way);
                AssertScene("EndGame");
                Restart("Settings");
                Assert.Contains("slider VolumeSlider: " + volume, Screen);
            }
        }

        [Fact]
        public void SettingsLeftByASwipeLeftStartPlayAndComeBackAfterARestart()
        {
            // Issue 5, item 3: the left swipe saves as the Play button does.
            Start("Settings");
            // SoundButtonOn turns sound off, and the left swipe then starts the game and saves
            // both changes.
            Do("click SoundButtonOn", "set VolumeSlider 0.5", "swipe left");
            AssertScene("Game");
            Restart("Settings");
            Assert.Contains("button SoundButtonOff", Screen);
            Assert.Contains("slider VolumeSlider: 0.5", Screen);
        }

        [Fact]
        public void AnUnparsableSavedMusicModeKeepsSoundOff()
        {
            // Issue 5, item 2: the MusicMode catch resets MusicMode, not SoundMode.
            PlayerPrefs.SetString("SoundMode", "SoundOff");
            // Loud cannot be parsed as a music mode, so music falls back to on, while the valid
            // saved SoundOff is kept.
            PlayerPrefs.SetString("MusicMode", "Loud");
            Restart("Settings");
            Assert.Contains("button SoundButtonOff", Screen);
            Assert.Contains("button MusicButtonOn", Screen);
        }

        [Fact]
        public void OtherUnparsableSavedSettingsFallBackToTheirOwnDefaults()
        {
            // Each key holds an invalid value except MusicMode, whose SoundOff parses and shows
            // the Off button. The others show their defaults: sound on, Tap screen, Normal and
            // PlayerType1.
            PlayerPrefs.SetString("SoundMode", "Loud");
            PlayerPrefs.SetString("MusicMode", "SoundOff");
            PlayerPrefs.SetString("Controls", "Joystick");
            PlayerPrefs.SetString("Difficulty", "Insane");
            PlayerPrefs.SetString("PlayerType", "Type9");
            Restart("Settings");
            Assert.Contains("button SoundButtonOn", Screen);
            Assert.Contains("button MusicButtonOff", Screen);
            Assert.Contains("dropdown ControlsDropdown: Tap screen", Screen);
            Assert.Contains("dropdown DifficultyDropdown: Normal", Screen);
            Assert.Contains("SelectedImage", Part("button PlayerType1"));
        }

        [Fact]
        public void CharactersUnlockAtMaxLevelTenAndTwentyAndLockedOnesIgnoreClicks()
        {
            // Each tuple holds MaxLevel and whether PlayerType2 and PlayerType3 are open. 9 and
            // 10, and 19 and 20, sit on either side of the two thresholds.
            foreach (var (max, type2Open, type3Open) in new[] { (9, false, false), (10, true, false), (19, true, false), (20, true, true) })
            {
                PlayerPrefs.SetInt("MaxLevel", max);
                Restart("Settings");
                Do("click PlayerType2", "click PlayerType3");
                foreach (var (type, open) in new[] { ("PlayerType2", type2Open), ("PlayerType3", type3Open) })
                {
                    var button = Part("button " + type);
                    // A locked button is not interactable and carries a LockImage; an open one has
                    // neither.
                    Assert.Equal(!open, button.Contains("(not interactable)"));
                    Assert.Equal(!open, button.Contains("LockImage"));
                }
                // Types 2 and then 3 are clicked, and locked ones ignore the click. The selection
                // therefore ends on the highest open type: at 10 it is PlayerType2, and at 9 it
                // stays PlayerType1.
                var selected = type3Open ? "PlayerType3" : type2Open ? "PlayerType2" : "PlayerType1";
                Assert.Equal(1, Count("SelectedImage", Part("button PlayerType1") + Part("button PlayerType2") + Part("button PlayerType3")));
                Assert.Contains("SelectedImage", Part("button " + selected));
            }
        }

        // ---- 4. languages ----

        [Fact]
        public void LanguageButtonsTranslateLabelsAndDropdownsMoveTheMarkAndPersist()
        {
            Start("Settings");
            // Each tuple holds a language button, its Play and Hard labels, and the LevelLabel
            // font size for that language.
            var languages = new[]
            {
                ("Rus", "Играть", "Сложно", 26), ("Fra", "Jouer", "Difficile", 26), ("Eng", "Play", "Hard", 40),
                ("Ger", "Spielen", "Schwer", 40), ("Esp", "Jugar", "Difícil", 40),
            };
            foreach (var (language, play, hard, size) in languages)
            {
                Do("click " + language);
                Assert.Contains($"button Play \"{play}\"", Screen);
                Assert.Contains($"(size {size})", Part("text LevelLabel"));
                // The translated Hard must be the last dropdown option, just before the closing
                // bracket.
                Assert.Contains($"| {hard}]", Part("dropdown DifficultyDropdown"));
                foreach (var other in languages.Select(l => l.Item1))
                    Assert.Equal(other == language, Part("button " + other).Contains("SelectedImage"));
            }
            // Esp was clicked last, so the restarted Start screen is in that language.
            Restart();
            Assert.Contains("text Title: \"Corredor\"", Screen);
            Assert.Contains("button Play \"Jugar\"", Screen);
        }

        [Fact]
        public void AnUnknownSavedLanguageFallsBackToEnglish()
        {
            PlayerPrefs.SetString("Language", "Klingon");
            Restart("Settings");
            Assert.Contains("button Play \"Play\"", Screen);
            Assert.Contains("dropdown DifficultyDropdown: Normal [Easy | Normal | Hard]", Screen);
            Assert.DoesNotContain("exception:", Output.ToString());
        }

        // ---- 5. level select ----

        [Fact]
        public void LevelSelectShowsLocksStarsAndTheCurrentLevelAndStartsTheLevelClicked()
        {
            // MaxLevel 4 opens levels 1 to 4, and LastLevel 2 is the highlighted one. Each Level_n
            // key holds the stars saved for level n.
            PlayerPrefs.SetInt("MaxLevel", 4);
            PlayerPrefs.SetInt("LastLevel", 2);
            PlayerPrefs.SetInt("Level_1", 3);
            PlayerPrefs.SetInt("Level_2", 1);
            PlayerPrefs.SetInt("Level_4", 2);
            Restart("Settings");
            Do("click SelectLevel", "wait 0.1");

            AssertScene("SelectLevel");
            Assert.Equal(15, Count("button LevelButton", Screen));
            Assert.Contains("button LevelButton(Clone) \"15 Level\"", Screen);
            // 15 buttons on the page minus the 4 open levels leaves levels 5 to 15, which gives 11
            // locked buttons.
            Assert.Equal(11, Count(@"Level"" \(not interactable\)", Screen));
            Assert.Equal(3, Count("image ImageStar[123]", Part("button LevelButton(Clone) \"1 Level\"")));
            var second = Part("button LevelButton(Clone) \"2 Level\"");
            // The colour mark sits on level 2, the LastLevel, and it is the only one on the
            // screen.
            Assert.Contains("colour", second);
            Assert.Equal(1, Count("image ImageStar[123]", second));
            Assert.Equal(2, Count("image ImageStarEmpty", second));
            // The level at MaxLevel is still to be won: its saved stars are not shown.
            Assert.Equal(3, Count("image ImageStarEmpty", Part("button LevelButton(Clone) \"4 Level\"")));
            var locked = Part("button LevelButton(Clone) \"5 Level\"");
            Assert.Contains("LockImage", locked);
            Assert.DoesNotContain("ImageStar", locked);
            Assert.Equal(1, Count("colour", Screen));

            // Clicking a level starts it and saves it, so a restart shows 3 in LevelText.
            Do("click 3 Level");
            AssertScene("Game");
            Assert.Contains("level 3, state NotStart", Screen);
            Restart("Settings");
            Assert.Contains("text LevelText: \"3\"", Screen);
        }

        [Fact]
        public void LevelPagesTurnUpAndDownAndStopAtTheFirst()
        {
            // LastLevel 16 and MaxLevel 17 put the levels under test on the second page, which
            // holds levels 16 to 30.
            PlayerPrefs.SetInt("MaxLevel", 17);
            PlayerPrefs.SetInt("LastLevel", 16);
            Restart("Settings");
            Do("click SelectLevel", "wait 0.1");
            var before = Output.ToString().Length;
            // The page turn must leave level 1 on screen and make no click sound.
            Do("click Down", "wait 0.1");
            Assert.Contains("\"1 Level\"", Screen);
            Assert.DoesNotContain("sound: Click", Output.ToString().Substring(before));

            Do("click Up", "wait 0.1");
            Assert.Equal(15, Count("button LevelButton", Screen));
            Assert.Contains("button LevelButton(Clone) \"16 Level\" colour", Screen);
            // Appending a newline and matching through it shows that nothing follows the label of
            // level 17: it is open and not coloured, even if it is the last line of the screen.
            Assert.Contains("button LevelButton(Clone) \"17 Level\"\n", Screen + "\n");
            Assert.Contains("button LevelButton(Clone) \"18 Level\" (not interactable)", Screen);
            Assert.Contains("button LevelButton(Clone) \"30 Level\" (not interactable)", Screen);
            Do("click Down", "wait 0.1");
            Assert.Contains("button LevelButton(Clone) \"1 Level\"", Screen);
            Assert.DoesNotContain("\"16 Level\"", Screen);

            Do("click Up", "wait 0.1", "click 17 Level");
            Assert.Contains("level 17, state NotStart", Screen);
        }

        // ---- 18. menu swipes ----

        [Fact]
        public void SwipesReachTheSettingsScreenAndThePausePanel()
        {
            Start("Settings");
            Do("swipe down");
            AssertScene("Settings");
            Do("swipe right");
            AssertScene("SelectLevel");

            Restart("Game");
            Do("click Pause", "swipe right");
            AssertScene("Settings");
            Restart("Game");
            Do("click Pause", "swipe up");
            AssertScene("EndGame");
            // Left resumes as the Resume button does.
            Restart("Game");
            Do("click Start", "click Pause", "swipe left");
            Assert.Contains("state Running", Screen);
            Assert.DoesNotContain("PlayButton", Screen);
            Assert.Equal(2, Count("audio: play MusicManager", Output.ToString()));
            Assert.DoesNotContain("exception:", Output.ToString());
        }

        [Fact]
        public void SwipesDoNothingOnStartAndGameOverShortOnesAreTapsAndDiagonalsCountAsVertical()
        {
            var swipes = new[] { "swipe left", "swipe right", "swipe up", "swipe down" };
            Start();
            Do(swipes);
            AssertScene("Start");
            Restart("GameOver");
            // The one-second wait is past the half-second delay of the GameOver buttons, so the
            // swipes are ignored for their own sake and not because the screen is still waking.
            Do("wait 1");
            Do(swipes);
            AssertScene("GameOver");

            // Under 150 pixels is a tap; an exact diagonal counts as vertical.
            Restart("Settings");
            // A move of 100 left and 100 up is about 141 pixels, which is under 150, so it counts
            // as a tap and Settings stays.
            EngineHost.Gesture(new Vector2(500, 500), new Vector2(400, 600));
            Do("wait 0.1");
            AssertScene("Settings");
            // A move of 300 left and 300 up is an exact diagonal of about 424 pixels. It counts as
            // a swipe up, which leaves Settings for EndGame.
            EngineHost.Gesture(new Vector2(500, 500), new Vector2(200, 800));
            Do("wait 0.1");
            AssertScene("EndGame");
            Assert.DoesNotContain("exception:", Output.ToString());
        }
    }
}
