/*
 * Holds the player's settings and progress in memory and mirrors them into PlayerPrefs.
 * LoadSetting must run before any other use: it reads the stored keys with defaults and falls back
 * to a default enum value when a stored name fails to parse. It then builds the per-level result
 * list, which UpdateLevelResult and GetStarCount depend on. Properties with private backing fields
 * write their key on every assignment, while plain public fields reach storage only through
 * SaveSettings. Level results live under the keys Level_1, Level_2 and so on, and levels 1 to
 * MaxLevel are loaded.
 */
using Assets.Scripts.Common;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Blok przechowywujący nustawienia gry
    /// </summary>
    public class GameSettings : MonoBehaviour
    {
        /// <summary>
        /// Nazwa gracza
        /// </summary>
        public string PlayerName;

        /// <summary>
        /// Typ gracza
        /// </summary>
        public PlayerTypes PlayerType;

        /// <summary>
        /// Tryb dźwięków
        /// </summary>
        public SoundMode SoundMode;

        /// <summary>
        /// Tryb muzyki
        /// </summary>
        public SoundMode MusicMode;

        /// <summary>
        /// Loaded with a default of 1 when no key exists; MusicManagerController copies it onto its
        /// AudioSource in Awake.
        /// </summary>
        public float MusicVolume;

        /// <summary>
        /// True jeżeli pokazywac pomoc wgry
        /// </summary>
        public bool ShowHelp;

        /// <summary>
        /// Wybrany język gry
        /// </summary>
        private string _language;
        /// <summary>
        /// Stored on each set, so SaveSettings does not need to write it.
        /// </summary>
        public string Language
        {
            get { return _language; }
            set
            {
                _language = value;
                PlayerPrefs.SetString(Settings.Language, _language);
            }
        }

        /// <summary>
        /// Persisted only by SaveSettings, as its member name.
        /// </summary>
        public ControlTypes ControlType;

        private Difficulties _difficulty;
        /// <summary>
        /// Stored by name on each set, and LoadSetting parses that name back.
        /// </summary>
        public Difficulties Difficulty
        {
            get { return _difficulty; }
            set
            {
                _difficulty = value;
                PlayerPrefs.SetString(Settings.Difficulty, Enum.GetName(typeof(Difficulties), _difficulty));
            }
        }

        private int _maxLevel;
        /// <summary>
        /// Written on each set. LoadSetting reads it into _maxLevel directly, so loading does not
        /// write it back. It sets how many level results are loaded and which player types are
        /// unlocked.
        /// </summary>
        public int MaxLevel
        {
            get { return _maxLevel; }
            set
            {
                _maxLevel = value;
                PlayerPrefs.SetInt(Settings.MaxLevel, _maxLevel);
            }
        }

        private int _highScore;
        /// <summary>
        /// Writes the HighScoreAll key on every set.
        /// </summary>
        public int HighScore
        {
            get { return _highScore; }
            set
            {
                _highScore = value;
                PlayerPrefs.SetInt(Settings.HighScore, _highScore);
            }
        }

        private int _lastLevel;
        /// <summary>
        /// Written on every set, including the assignment inside LoadSetting.
        /// </summary>
        public int LastLevel
        {
            get { return _lastLevel; }
            set
            {
                _lastLevel = value;
                PlayerPrefs.SetInt(Settings.LastLevel, _lastLevel);
            }
        }

        /// <summary>
        /// Index level - 1 holds that level's result; null until LoadSetting runs.
        /// </summary>
        private List<int> _levelResults;

        /// <summary>
        /// Ładowanie ustawień
        /// </summary>
        public void LoadSetting()
        {
            // Help is switched on at every load, and SaveSettings does not store it.
            ShowHelp = true;
            // Assigned to the backing fields so loading does not rewrite these keys; the defaults
            // are MaxLevel 1 and HighScore 0.
            _maxLevel = PlayerPrefs.GetInt(Settings.MaxLevel, 1);
            _highScore = PlayerPrefs.GetInt(Settings.HighScore, 0);
            // Goes through the setter, so the loaded value, or the default 1, is written back at
            // once.
            LastLevel = PlayerPrefs.GetInt(Settings.LastLevel, 1);
            MusicVolume = PlayerPrefs.GetFloat(Settings.MusicVolume, 1);
            PlayerName = PlayerPrefs.GetString(Settings.PlayerName);
            try
            {
                // The fallback name is passed as the GetString default. A stored string that names
                // no PlayerTypes member makes Enum.Parse throw, and the catch picks Type1; the
                // blocks below follow the same pattern.
                PlayerType = (PlayerTypes)Enum.Parse(typeof(PlayerTypes), PlayerPrefs.GetString(Settings.PlayerType, Enum.GetName(typeof(PlayerTypes), PlayerTypes.Type1)));
            }
            catch (Exception)
            {
                PlayerType = PlayerTypes.Type1;
            }
            try
            {
                ControlType = (ControlTypes)Enum.Parse(typeof(ControlTypes), PlayerPrefs.GetString(Settings.Controls, Enum.GetName(typeof(ControlTypes), ControlTypes.TapScreen)));
            }
            catch (Exception)
            {
                ControlType = ControlTypes.TapScreen;
            }
            try
            {
                SoundMode = (SoundMode)Enum.Parse(typeof(SoundMode), PlayerPrefs.GetString(Settings.SoundMode, Enum.GetName(typeof(SoundMode), SoundMode.SoundOn)));
            }
            catch (Exception)
            {
                SoundMode = SoundMode.SoundOn;
            }
            try
            {
                MusicMode = (SoundMode)Enum.Parse(typeof(SoundMode), PlayerPrefs.GetString(Settings.MusicMode, Enum.GetName(typeof(SoundMode), SoundMode.SoundOn)));
            }
            catch (Exception)
            {
                MusicMode = SoundMode.SoundOn;
            }
            try
            {
                // Uses the property, so the parsed or fallback value is written back by its
                // setter.
                Difficulty = (Difficulties)Enum.Parse(typeof(Difficulties), PlayerPrefs.GetString(Settings.Difficulty, Enum.GetName(typeof(Difficulties), Difficulties.Normal)));
            }
            catch (Exception)
            {
                Difficulty = Difficulties.Normal;
            }
            try
            {
                // Defaults to Languages.Eng when no key is stored, and the setter writes the value
                // back.
                Language = PlayerPrefs.GetString(Settings.Language, Languages.Eng);
            }
            catch (Exception)
            {
                Language = Languages.Eng;
            }
            // Must come after _maxLevel is loaded, because the list length follows it.
            LoadLevelResults();
        }

        /// <summary>
        /// Zapis ustawień
        /// </summary>
        public void SaveSettings()
        {
            // Level results and Language are not written here; UpdateLevelResult and the Language
            // setter store them as they change.
            PlayerPrefs.SetInt(Settings.MaxLevel, _maxLevel);
            PlayerPrefs.SetInt(Settings.HighScore, _highScore);
            PlayerPrefs.SetInt(Settings.LastLevel, LastLevel);
            PlayerPrefs.SetString(Settings.PlayerName, PlayerName);
            PlayerPrefs.SetString(Settings.PlayerType, Enum.GetName(typeof(PlayerTypes), PlayerType));
            PlayerPrefs.SetString(Settings.SoundMode, Enum.GetName(typeof(SoundMode), SoundMode));
            PlayerPrefs.SetString(Settings.MusicMode, Enum.GetName(typeof(SoundMode), MusicMode));
            PlayerPrefs.SetFloat(Settings.MusicVolume, MusicVolume);
            PlayerPrefs.SetString(Settings.Controls, Enum.GetName(typeof(ControlTypes), ControlType));
            PlayerPrefs.SetString(Settings.Difficulty, Enum.GetName(typeof(Difficulties), Difficulty));
        }

        /// <summary>
        /// Ładowanie wyników poziomu
        /// </summary>
        private void LoadLevelResults()
        {
            // Rebuilds the list from scratch. For example, with _maxLevel 3 it reads Level_1 to
            // Level_3 into indexes 0 to 2, using 0 for a missing key.
            _levelResults = new List<int>();
            for (int i = 1; i <= _maxLevel; i++)
            {
                int result = 0;
                try
                {
                    result = PlayerPrefs.GetInt(string.Format("Level_{0}", i), 0);
                }
                catch (Exception)
                {
                    result = 0;
                }
                _levelResults.Add(result);
            }
        }

        /// <summary>
        /// level is 1-based. Within the list, only a higher result replaces the one in memory.
        /// Beyond it, the result is appended at the end, so it lands at index level - 1 only when
        /// level equals Count + 1. The stored key gets the result kept.
        /// </summary>
        public void UpdateLevelResult(int level, int result)
        {
            // Example: with the list [2, 1], UpdateLevelResult(2, 3) replaces index 1 with 3 and
            // stores 3. A later call (2, 1) keeps 3 and stores 3 again, and (3, 5) appends 5. A
            // level below 1 gives a negative index and throws, and the list must already exist, so
            // LoadSetting must run first.
            if (_levelResults.Count >= level)
            {
                if (_levelResults[level - 1] < result)
                {
                    _levelResults[level - 1] = result;
                }
                else
                {
                    // Takes the higher stored value, so the write below does not lower a kept
                    // result.
                    result = _levelResults[level - 1];
                }
            }
            else
            {
                _levelResults.Add(result);
            }
            PlayerPrefs.SetInt(string.Format("Level_{0}", level), result);
        }

        /// <summary>
        /// Returns the stored result for a 1-based level. It returns 0 when the level lies past the
        /// list, and 0 when the lookup throws, such as for level 0 or before LoadSetting has built
        /// the list.
        /// </summary>
        public int GetStarCount(int level)
        {
            try
            {
                if (_levelResults.Count >= level)
                {
                    return _levelResults[level - 1];
                }
                else return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Type2 needs a MaxLevel of at least 10 and Type3 at least 20; every other type is
        /// available. With MaxLevel 15, Type2 is available and Type3 is not.
        /// </summary>
        public bool CheckPlayerTypeAvaliable(PlayerTypes type)
        {
            if (type == PlayerTypes.Type2)
            {
                if (MaxLevel < 10) return false;
                else return true;
            }
            if (type == PlayerTypes.Type3)
            {
                if (MaxLevel < 20) return false;
                else return true;
            }
            return true;
        }

        /// <summary>
        /// PlayerPrefs key names. Renaming one leaves earlier values under the old key, and they
        /// then load as defaults.
        /// </summary>
        private static class Settings
        {
            public static string PlayerType = "PlayerType";
            public static string SoundMode = "SoundMode";
            public static string MusicMode = "MusicMode";
            public static string MusicVolume = "MusicVolume";

            public static string PlayerName = "PlayerName";

            public static string MaxLevel = "MaxLevel";
            public static string LastLevel = "LastLevel";
            public static string HighScore = "HighScoreAll";

            public static string Controls = "Controls";
            public static string Difficulty = "Difficulty";
            public static string Language = "Language";
        }
    }
}
