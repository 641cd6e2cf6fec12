/*
 * Runs the in-game heads-up display. On Start it reads the score and settings from GameManager,
 * finds the tagged player, sets up the labels, life icons, sound toggle and on-screen controls,
 * and asks for next-level ads. OnGUI polls the score on each call and updates the points label and
 * life icons only when its cached values differ. Button handlers, touches and swipe callbacks from
 * IDirectionListener pass movement to the PlayerController, while the pause, resume, skip and menu
 * handlers drive GameManager and the music player. ShowSkipButton marks a won level: it shows the
 * stars, a possible high score and the skip button, then levels up.
 */
using Assets.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Assets.Scripts.Player;

namespace Assets.Scripts.UI
{
    public class GameGUIController : MonoBehaviour, IDirectionListener
    {
        public Button PlayButton;
        public Button MenuButton;
        public Button SkipButton;
        public Button SoundButtonOn;
        public Button SoundButtonOff;
        public GameObject PausePanel;
        public Text PauseTextLabel;
        public GameObject StartPanel;
        public Text PointsValueLabel;
        public Text LevelValueLabel;
        public Image Live1;
        public Image Live2;
        public Image Live3;
        public Image Live4;
        public Image Live5;
        public Image ImageStar1;
        public Image ImageStar2;
        public Image ImageStar3;

        public Text DeadText;
        public Text TestText;
        public Text HighScoreText;
        public Button LeftButton;
        public Button RightButton;
        public Button JumpButton;
        public Toggle HelpToggle;

        /// <summary>
        /// Cached copies of the points and lives last shown; OnGUI compares against them so it
        /// rewrites the UI only when something changed.
        /// </summary>
        private int points;
        private int live;

        private PlayerController _playerController;
        public GameObject RewardVideoPanel;

        void Start()
        {
            points = 0;
            live = 0;
            LevelValueLabel.text = GameManager.instance.Score.Level.ToString();

            SkipButton.gameObject.SetActive(false);
            HighScoreText.gameObject.SetActive(false);

            HideDeadText();
            SetPauseGroupVisibility(false);
            StartPanel.SetActive(GameManager.instance.Settings.ShowHelp);
            HideStars();

            // The scene needs an object tagged as the player; with none, FirstOrDefault returns
            // null and the GetComponent call throws.
            GameObject[] array = GameObject.FindGameObjectsWithTag(ItemTags.Player);
            _playerController = array.FirstOrDefault().GetComponent<PlayerController>();

            SoundButtonOn.gameObject.SetActive(GameManager.instance.Settings.SoundMode == SoundMode.SoundOn);
            SoundButtonOff.gameObject.SetActive(GameManager.instance.Settings.SoundMode == SoundMode.SoundOff);

            // Only three life icons are driven, and Live4 and Live5 stay hidden whatever the
            // count, so 5 lives shows three icons and 1 life shows only Live1.
            live = GameManager.instance.Score.Live;
            Live5.enabled = false;
            Live4.enabled = false;
            Live3.enabled = live >= 3;
            Live2.enabled = live >= 2;
            Live1.enabled = live > 0;

            // The on-screen left, right and jump buttons are shown only for the button control
            // type, and stay hidden otherwise.
            bool visibility = GameManager.instance.Settings.ControlType == ControlTypes.Buttons;
            LeftButton.gameObject.SetActive(visibility);
            RightButton.gameObject.SetActive(visibility);
            JumpButton.gameObject.SetActive(visibility);

            GameManager.instance.ShowAds(Screens.NextLevel);
        }

        private void HideStars()
        {
            ImageStar1.gameObject.SetActive(false);
            ImageStar2.gameObject.SetActive(false);
            ImageStar3.gameObject.SetActive(false);
        }

        private void ViewStars()
        {
            // Each star image appears once the count passes its position; for example, 2 stars
            // shows ImageStar1 and ImageStar2.
            int starCount = GameManager.instance.Score.GetStarsCount();
            ImageStar1.gameObject.SetActive(starCount > 0);
            ImageStar2.gameObject.SetActive(starCount > 1);
            ImageStar3.gameObject.SetActive(starCount > 2);

            // Only a strictly greater score replaces the stored high score and shows the notice;
            // an equal score does neither.
            if(GameManager.instance.Settings.HighScore< GameManager.instance.Score.Points)
            {
                HighScoreText.gameObject.SetActive(true);
                GameManager.instance.Settings.HighScore = GameManager.instance.Score.Points;
            }

        }

        void OnGUI()
        {
            // Points and lives are polled, not pushed, so any change to the score shows on the
            // next GUI call.
            if (GameManager.instance.Score.Points != points)
            {
                points = GameManager.instance.Score.Points;
                PointsValueLabel.text = points.ToString();
            }

            if (GameManager.instance.Score.Live != live)
            {
                live = GameManager.instance.Score.Live;
                Live3.enabled = live >= 3;
                Live2.enabled = live >= 2;
                Live1.enabled = live > 0;
            }
        }

        /// <summary>
        /// Music stops before the game pauses; ResumeButtonClick reverses both steps and hides the
        /// same group.
        /// </summary>
        public void PauseButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            MusicManagerController.instance.StopPlayMusic();
            GameManager.instance.Pause();
            SetPauseGroupVisibility(true);
        }

        public void ResumeButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            MusicManagerController.instance.StartPlayMusic();
            GameManager.instance.Resume();
            SetPauseGroupVisibility(false);
        }

        /// <summary>
        /// The click plays before the mode switches to off, so it is heard; in SoundOffBtuunClick
        /// the click plays while the mode is still off, so PlaySound skips it.
        /// </summary>
        public void SoundOnButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            SoundButtonOn.gameObject.SetActive(false);
            SoundButtonOff.gameObject.SetActive(true);
            GameManager.instance.Settings.SoundMode = SoundMode.SoundOff;
        }

        public void SoundOffBtuunClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);            
            SoundButtonOn.gameObject.SetActive(true);
            SoundButtonOff.gameObject.SetActive(false);
            GameManager.instance.Settings.SoundMode = SoundMode.SoundOn;
        }

        public void MenuButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.Menu();
        }

        /// <summary>
        /// Starting hides the help panel, saves the toggle as ShowHelp (which Start reads next
        /// time), sets the state to running, and only then starts the player moving.
        /// </summary>
        public void StartButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            StartPanel.SetActive(false);
            MusicManagerController.instance.StartPlayMusic();
            GameManager.instance.Settings.ShowHelp = HelpToggle.isOn;
            GameManager.instance.State = GameState.Running;
            _playerController.StartMove();
        }

        public void SkipButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.NextLevel();
        }

        /// <summary>
        /// Stars and the high score are read from the score as it stands before LevelUp is called.
        /// </summary>
        public void ShowSkipButton()
        {
            ViewStars();
            SkipButton.gameObject.SetActive(true);
            GameManager.instance.LevelUp();
        }

        /// <summary>
        /// Manage group of button visibility when pause button pressed
        /// </summary>
        private void SetPauseGroupVisibility(bool visible)
        {
            PauseTextLabel.gameObject.SetActive(visible);
            PlayButton.gameObject.SetActive(visible);
            MenuButton.gameObject.SetActive(visible);
            PausePanel.SetActive(visible);
        }

        /// <summary>
        /// These handlers back the on-screen buttons and pass straight to the player controller,
        /// with no sound and no state check.
        /// </summary>
        public void JumpButtonClick()
        {
            _playerController.Jump();
        }

        public void TurnLeftButtonClick()
        {
            _playerController.Left();
        }

        public void TurnRighButtonClick()
        {
            _playerController.Right();
        }

        public void StepLeftButtonClick()
        {
            _playerController.TurnLeft();
        }

        public void StepRighButtonClick()
        {
            _playerController.TurnRight();
        }

        /// <summary>
        /// Escape and Menu both go to the menu; a touch on the screen is a tap for the runner.
        /// </summary>
        void Update()
        {
            // Only the first touch is checked, and only in its Began phase, so a finger held down
            // taps once.
            if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
            {
                _playerController.Tap();
            }

            // While Escape or Menu is held, MenuButtonClick is called again on every frame.
            if (Input.GetKey(KeyCode.Escape))
            {
                MenuButtonClick();
            }

            if (Input.GetKey(KeyCode.Menu))
            {
                MenuButtonClick();
            }
        }

        /// <summary>
        /// Swipes from the SimpleDirectionGestureController on this object steer the runner.
        /// </summary>
        public void onLeft()
        {
            _playerController.Left();
        }

        public void onRight()
        {
            _playerController.Right();
        }

        public void onUp()
        {
            _playerController.Jump();
        }

        /// <summary>
        /// A downward swipe makes the player slide, which no on-screen button does.
        /// </summary>
        public void onDown()
        {
            _playerController.Slide();
        }

        public void ShowDeadText()
        {
            DeadText.gameObject.SetActive(true);
        }

        public void HideDeadText()
        {
            DeadText.gameObject.SetActive(false);
        }

        public void ViewRewardVideoPanel()
        {
            // A timeScale of 0 freezes time-based movement while the panel is open; the panel's
            // close handler sets it back to 1.
            Time.timeScale = 0;
            RewardVideoPanel.SetActive(true);
        }

    }
}
