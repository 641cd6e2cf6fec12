/*
 * Settings screen. Start reads GameManager.instance.Settings into the widgets, and each handler
 * writes its change straight back into that same object. SaveSettings commits it when the user
 * plays, exits, swipes up, or holds Escape or Menu. Sound and music each use a pair of buttons
 * with one shown at a time: the shown button reflects the current mode, and clicking it swaps the
 * pair and stores the opposite mode. Dropdown indices are cast directly to and from enum values.
 * Language buttons load a new dictionary and rebuild the dropdowns so their labels are translated
 * again.
 */
using Assets.Scripts.Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class SettingsSceneController : SceneController
    {
        /// <summary>
        /// Filled in Start with the last level stored in the settings.
        /// </summary>
        public Text LevelText;

        public Button PlayerType1;
        public Button PlayerType2;
        public Button PlayerType3;
        public Button SoundButtonOn;
        public Button SoundButtonOff;
        public Button MusicButtonOn;
        public Button MusicButtonOff;
        public Dropdown ControlsDropdown;
        public Dropdown DifficultyDropdown;

        public Slider VolumeSlider;

        /// <summary>
        /// Cached in Start from the three player-type buttons. The click handlers set IsSelected on
        /// all three so that only the chosen type is highlighted.
        /// </summary>
        private PlayerTypeButtonScript _typeButton1Script;
        private PlayerTypeButtonScript _typeButton2Script;
        private PlayerTypeButtonScript _typeButton3Script;

        public SettingsSceneController()
            : base()
        {

        }

        // Use this for initialization
        private void Start()
        {
            GameSettings settings = GameManager.instance.Settings;

            VolumeSlider.value = settings.MusicVolume;

            // Only the button matching the current mode is shown. For example, with SoundOn,
            // SoundButtonOn is active and SoundButtonOff is hidden.
            SoundButtonOn.gameObject.SetActive(settings.SoundMode == SoundMode.SoundOn);
            SoundButtonOff.gameObject.SetActive(settings.SoundMode == SoundMode.SoundOff);

            MusicButtonOn.gameObject.SetActive(settings.MusicMode == SoundMode.SoundOn);
            MusicButtonOff.gameObject.SetActive(settings.MusicMode == SoundMode.SoundOff);

            _typeButton1Script = PlayerType1.GetComponent<PlayerTypeButtonScript>();
            _typeButton2Script = PlayerType2.GetComponent<PlayerTypeButtonScript>();
            _typeButton3Script = PlayerType3.GetComponent<PlayerTypeButtonScript>();

            // Each button compares against a different type, so at most one starts selected.
            _typeButton1Script.IsSelected = (settings.PlayerType == PlayerTypes.Type1);
            _typeButton2Script.IsSelected = (settings.PlayerType == PlayerTypes.Type2);
            _typeButton3Script.IsSelected = (settings.PlayerType == PlayerTypes.Type3);

            // Type1 gets no lock value here. Type2 and Type3 are locked when
            // CheckPlayerTypeAvaliable returns false for them.
            _typeButton3Script.IsLock = !settings.CheckPlayerTypeAvaliable(PlayerTypes.Type3);
            _typeButton2Script.IsLock = !settings.CheckPlayerTypeAvaliable(PlayerTypes.Type2);

            LevelText.text = settings.LastLevel.ToString();
            // Also copies the last level into the score's Level, so the score holds the same level
            // that LevelText shows.
            GameManager.instance.Score.Level = settings.LastLevel;

            // controls and difficult
            ControlsDropdown.options = new List<Dropdown.OptionData>
                    {
                        new Dropdown.OptionData { text = LanguageManager.instance.Get(Enum.GetName(typeof(ControlTypes), ControlTypes.Buttons)) },
                        new Dropdown.OptionData { text = LanguageManager.instance.Get(Enum.GetName(typeof(ControlTypes), ControlTypes.TapScreen)) }
                    };
            // Labels are looked up by the enum member's name. The selection is the enum cast to
            // int, so option order must match the enum values, with Buttons first and TapScreen
            // second.
            ControlsDropdown.value = (Int32)settings.ControlType;

            DifficultyDropdown.options = new List<Dropdown.OptionData>
                    {
                        new Dropdown.OptionData { text = LanguageManager.instance.Get(Enum.GetName(typeof(Difficulties), Difficulties.Easy)) },
                        new Dropdown.OptionData { text = LanguageManager.instance.Get(Enum.GetName(typeof(Difficulties), Difficulties.Normal)) },
                        new Dropdown.OptionData { text = LanguageManager.instance.Get(Enum.GetName(typeof(Difficulties), Difficulties.Hard)) }
                    };
            // Same mapping as the controls list: Easy, Normal and Hard must sit at the positions
            // equal to their enum values.
            DifficultyDropdown.value = (Int32)settings.Difficulty;
        }

        // Update is called once per frame
        private void Update()
        {
            // Saves, then calls the base exit handler, which plays the click and ends the game.
            // This is the same result as the ExitButtonClick override.
            if (Input.GetKey(KeyCode.Escape) == true)
            {
                SaveSettings();
                base.ExitButtonClick();
            }
            if (Input.GetKey(KeyCode.Menu) == true)
            {
                SaveSettings();
                base.ExitButtonClick();
            }
        }

        public override void onLeft()
        {
            // Starts play as the Play button does, saving the settings first.
            PlayButtonClick();
        }

        /// <summary>
        /// Opens level selection without saving. Changes so far stay only in the in-memory settings
        /// object.
        /// </summary>
        public override void onRight()
        {
            SelectLevelButtonClick();
        }

        /// <summary>
        /// A swipe up saves and leaves the screen, the same as pressing Exit.
        /// </summary>
        public override void onUp()
        {
            SaveSettings();
            base.ExitButtonClick();
        }

        public void SelectLevelButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);

            GameManager.instance.SelectLevel();
        }

        /// <summary>
        /// Saves before calling the base handler, because the base handler then restarts the game.
        /// </summary>
        public override void PlayButtonClick()
        {
            SaveSettings();

            base.PlayButtonClick();
        }

        public override void ExitButtonClick()
        {
            SaveSettings();
            base.ExitButtonClick();
        }

        /// <summary>
        /// Every widget handler has already written into this shared settings object, so this call
        /// only asks it to persist.
        /// </summary>
        private void SaveSettings()
        {
            GameSettings settings = GameManager.instance.Settings;

            settings.SaveSettings();
        }

        /// <summary>
        /// Named for the button shown while sound is on. Clicking it plays the click, swaps to the
        /// off button and stores SoundOff.
        /// </summary>
        public void SoundOnButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            SoundButtonOn.gameObject.SetActive(false);
            SoundButtonOff.gameObject.SetActive(true);

            GameManager.instance.Settings.SoundMode = SoundMode.SoundOff;
        }

        /// <summary>
        /// The reverse of SoundOnButtonClick: shows the on button and stores SoundOn.
        /// </summary>
        public void SoundOffButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            SoundButtonOn.gameObject.SetActive(true);
            SoundButtonOff.gameObject.SetActive(false);

            GameManager.instance.Settings.SoundMode = SoundMode.SoundOn;
        }

        /// <summary>
        /// Works like the sound pair, for music. Clicking the on button shows the off button and
        /// stores SoundOff.
        /// </summary>
        public void MusicOnButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            MusicButtonOn.gameObject.SetActive(false);
            MusicButtonOff.gameObject.SetActive(true);

            GameManager.instance.Settings.MusicMode = SoundMode.SoundOff;
        }

        public void MusicOffButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            MusicButtonOn.gameObject.SetActive(true);
            MusicButtonOff.gameObject.SetActive(false);

            GameManager.instance.Settings.MusicMode = SoundMode.SoundOn;
        }

        /// <summary>
        /// Stores the type, then marks its own button selected and clears the other two. Selecting
        /// type 1 leaves buttons 2 and 3 unselected.
        /// </summary>
        public void PlayerType1ButtunClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.Settings.PlayerType = PlayerTypes.Type1;
            _typeButton1Script.IsSelected = true;
            _typeButton2Script.IsSelected = false;
            _typeButton3Script.IsSelected = false;
        }

        public void PlayerType2ButtunClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.Settings.PlayerType = PlayerTypes.Type2;
            _typeButton2Script.IsSelected = true;
            _typeButton1Script.IsSelected = false;
            _typeButton3Script.IsSelected = false;
        }

        public void PlayerType3ButtunClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.Settings.PlayerType = PlayerTypes.Type3;
            _typeButton3Script.IsSelected = true;
            _typeButton1Script.IsSelected = false;
            _typeButton2Script.IsSelected = false;
        }

        /// <summary>
        /// The dropdown index is cast straight to the enum. For example, index 1 becomes the
        /// ControlTypes member whose value is 1.
        /// </summary>
        public void ControlsDropdownChanged()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.Settings.ControlType = (ControlTypes)ControlsDropdown.value;
        }

        public void DifficultyDropdownChanged()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.Settings.Difficulty = (Difficulties)DifficultyDropdown.value;
        }

        /// <summary>
        /// Plays no click, because a slider can report many value changes during a single drag.
        /// </summary>
        public void VolumeChanged()
        {
            GameManager.instance.Settings.MusicVolume = VolumeSlider.value;
        }

        /// <summary>
        /// Rebuilds both option lists with the dictionary now loaded. The current setting is
        /// restored after the list is replaced, so the selection survives the rebuild.
        /// </summary>
        private void ReloadDropDowns()
        {
            ControlsDropdown.options = new List<Dropdown.OptionData>
                    {
                        new Dropdown.OptionData { text = LanguageManager.instance.Get(Enum.GetName(typeof(ControlTypes), ControlTypes.Buttons)) },
                        new Dropdown.OptionData { text = LanguageManager.instance.Get(Enum.GetName(typeof(ControlTypes), ControlTypes.TapScreen)) }
                    };
            ControlsDropdown.value = (Int32)GameManager.instance.Settings.ControlType;

            DifficultyDropdown.options = new List<Dropdown.OptionData>
                    {
                        new Dropdown.OptionData { text = LanguageManager.instance.Get(Enum.GetName(typeof(Difficulties), Difficulties.Easy)) },
                        new Dropdown.OptionData { text = LanguageManager.instance.Get(Enum.GetName(typeof(Difficulties), Difficulties.Normal)) },
                        new Dropdown.OptionData { text = LanguageManager.instance.Get(Enum.GetName(typeof(Difficulties), Difficulties.Hard)) }
                    };
            DifficultyDropdown.value = (Int32)GameManager.instance.Settings.Difficulty;
        }

        /// <summary>
        /// Stores the language, loads its dictionary, then rebuilds the dropdowns. The load must
        /// come first, since ReloadDropDowns looks up its labels through LanguageManager.
        /// </summary>
        public void EngLangSelect()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.Settings.Language = Languages.Eng;
            LanguageManager.instance.LoadDictionary(Languages.Eng);
            ReloadDropDowns();
        }
        public void RusLangSelect()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.Settings.Language = Languages.Rus;
            LanguageManager.instance.LoadDictionary(Languages.Rus);
            ReloadDropDowns();
        }
        public void FraLangSelect()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.Settings.Language = Languages.Fra;
            LanguageManager.instance.LoadDictionary(Languages.Fra);
            ReloadDropDowns();
        }
        public void EspLangSelect()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.Settings.Language = Languages.Esp;
            LanguageManager.instance.LoadDictionary(Languages.Esp);
            ReloadDropDowns();
        }
        public void GerLangSelect()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.Settings.Language = Languages.Ger;
            LanguageManager.instance.LoadDictionary(Languages.Ger);
            ReloadDropDowns();
        }
    }
}
