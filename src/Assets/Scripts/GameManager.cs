/*
 * Keeps one persistent object that holds settings, score and state across scenes and routes scene
 * changes, ads, analytics, achievements and leaderboards. Awake registers the singleton and
 * destroys later copies, then sets up analytics, ads and Play Games sign-in, reads GameSettings
 * and GameScore from the same object, fetches promo settings and loads saved settings. Most scene
 * methods set State, log a screen view and load a scene by name, while Pause and Resume drive
 * Time.timeScale. Exceptions are captured by a log callback and sent from Update. Ad events set
 * AdClosed, grant a life or end the game.
 */
using System;
using Assets.Scripts.Common;
using Assets.Scripts.Common.Environment;
using Assets.Scripts.UI;
using UnityEngine;
using System.IO;
using System.Net;
using System.Text;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

namespace Assets.Scripts
{
    public class GameManager : MonoBehaviour
    {
        //это для получения текущего экземпляра игрового менеджера из любого места игры
        public static GameManager instance = null;
        public GameSettings Settings;
        public GameScore Score;
        public GameState State;
		/// <summary>
		/// Set to the persistent data folder in Awake, before the singleton check.
		/// </summary>
		public static DirectoryInfo FILE_PATH;
        private PromoSettingsProvider _promoSettingsProvider;
        public const string PACKAGE_NAME = "com.example.princesstemplerun";
        /// <summary>
        /// Text log appended by ShowAds and AddToLog.
        /// </summary>
        public StringBuilder Log;
        public GameObject GAv4;
        private GoogleAnalyticsV4 tracker;
        /// <summary>
        /// Last exception text from the log callback; Update sends and clears it, so several
        /// exceptions in one frame leave only the last.
        /// </summary>
        private string exceptionMsg;
        private bool _adsInit;
        /// <summary>
        /// Gates creating the ad controller and showing interstitials.
        /// </summary>
        private bool ADS_ENABLED=true;
		private IAdvertisementController _advertisementController;

        private void Awake()
        {
            // Runs even in a copy that is about to be destroyed.
            FILE_PATH = new DirectoryInfo(Application.persistentDataPath);

            //Сейчас мы проверяем наличие синглтона. Если его нет, то текущий экземпляр назначается как синглтон.
            //Если синглтон уже существует, то просто удаляется этот экземпляр игрового менеджера.
            if (instance == null)
                instance = this;
            else if (instance != this)
            {
                Destroy(gameObject);
                // Returning here stops the copy from subscribing callbacks, setting up ads and
                // loading settings again.
                return;
            }
            //указываем что наш игровой менеджер не должен удаляться при новом запуске сцены в игре
            DontDestroyOnLoad(gameObject);
            // Sends http web requests through HttpRequestCreator.
            WebRequest.RegisterPrefix("http",
                new HttpRequestCreator());
            InitAnalitics();
            // GameSettings and GameScore must sit on this same object; they are read here because
            // InitGame calls Settings.LoadSetting.
            Settings = GetComponent<GameSettings>();
            Score = GetComponent<GameScore>();
            Log = new StringBuilder();
            InitPromoSettings();
            InitGame();
        }

        /// <summary>
        /// Takes the tracker from GAv4, subscribes the exception handler, sets up ads, activates
        /// the Play Games platform and starts sign-in, ignoring its result.
        /// </summary>
        private void InitAnalitics()
        {
            tracker = GAv4.GetComponent<GoogleAnalyticsV4>();
            Application.logMessageReceived += HandleException;
            InitAds();
            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate(delegate(bool success) {
            } );
        }
        /// <summary>
        /// Reports full progress for the id only while signed in; otherwise nothing is sent.
        /// </summary>
        public void UnlockAchievements(int score, int goal, string id)
        {
            // Unlocks once the value reaches the goal, so exactly 50 points unlocks the first one.
            if (score >= goal && PlayGamesPlatform.Instance.IsAuthenticated())
            {/*Откроем достижение*/            
            PlayGamesPlatform.Instance.ReportProgress(id, 100.0f, delegate(bool success) {
                });}
        }
        /// <summary>
        /// Points unlock six achievements from 50 to 1000 and level unlocks five from 10 to 100;
        /// 250 points with level 12 reports the 50, 100, 200 and level 10 ones.
        /// </summary>
        private void CheckAchievements(int point, int level)
        {
            UnlockAchievements(point, 50, "ACHIEVEMENT_FRESH_RECRUIT_ID");
            UnlockAchievements(point, 100, "ACHIEVEMENT_LEVEL_RECRUIT_ID");
            UnlockAchievements(point, 200, "ACHIEVEMENT_EXPERIENCED_RECRUIT_ID");
            UnlockAchievements(point, 300, "ACHIEVEMENT_VETERAN_ID");
            UnlockAchievements(point, 500, "ACHIEVEMENT_BORN_TO_WIN_ID");
            UnlockAchievements(point, 1000, "ACHIEVEMENT_INVINCIBLE_ID");
            UnlockAchievements(level, 10, "ACHIEVEMENT_GOOD_ID");
            UnlockAchievements(level, 15, "ACHIEVEMENT_GREAT_ID");
            UnlockAchievements(level, 20, "ACHIEVEMENT_INCREDIBLE_ID");
            UnlockAchievements(level, 50, "ACHIEVEMENT_FANTASTIC_ID");
            UnlockAchievements(level, 100, "ACHIEVEMENT_GEE_GOLLY_ID");
        }
        /// <summary>
        /// Checks achievements, then posts the points to the leaderboard of the current difficulty;
        /// a difficulty other than the three listed posts nothing.
        /// </summary>
        public void UpdateScore(int points, int level)
        {
            CheckAchievements(points, level);
            if (Settings.Difficulty == Difficulties.Normal)
            {
                Social.ReportScore(points, GameConstants.leaderboard_leader_board_normal, delegate(bool success) {
                });
            }
            else
            {
                if (Settings.Difficulty == Difficulties.Easy)
                {
                    Social.ReportScore(points, GameConstants.leaderboard_leader_board_easy, delegate(bool success) {
                });
                }
                else
                {
                    if (Settings.Difficulty == Difficulties.Hard)
                    {
                        Social.ReportScore(points, GameConstants.leaderboard_leader_board_hard, delegate(bool success) {
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Opens the leaderboard that matches the current difficulty.
        /// </summary>
        public void ShowLeaderBoard()
        {
            if (Settings.Difficulty == Difficulties.Normal)
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI(GameConstants.leaderboard_leader_board_normal);
            }
            else
            {
                if (Settings.Difficulty == Difficulties.Easy)
                {
                    PlayGamesPlatform.Instance.ShowLeaderboardUI(GameConstants.leaderboard_leader_board_easy);
                
                }
                else
                {
                    if (Settings.Difficulty == Difficulties.Hard)
                    {
                        PlayGamesPlatform.Instance.ShowLeaderboardUI(GameConstants.leaderboard_leader_board_hard);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only Exception entries, joining message and stack trace with a newline for Update
        /// to send.
        /// </summary>
        private void HandleException(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception)
            {
                exceptionMsg = condition + "\n" + stackTrace;
            }
        }

        /// <summary>
        /// Downloads promo settings for the package and falls back to defaults when an exception is
        /// thrown.
        /// </summary>
        public void InitPromoSettings()
        {
            try
            {
                _promoSettingsProvider = new PromoSettingsProvider(PACKAGE_NAME);
                _promoSettingsProvider.DownloadSettingFile();

            }
            catch (Exception)
            {
                _promoSettingsProvider.SetDefaultSettings();
            }
        }

        private void InitGame()
		{
		    Settings.LoadSetting();
        }

	    /// <summary>
	    /// Sends a captured exception once, then clears it so later frames send nothing until the
	    /// next one.
	    /// </summary>
	    private void Update()
        {
            if (exceptionMsg != null)
            {
                TrackException();
                exceptionMsg = null;
            }
        }

        /// <summary>
        /// Creates the ad controller, requests one interstitial and one reward video up front and
        /// subscribes to close, load failure and reward events.
        /// </summary>
        public void InitAds()
        {
            if (ADS_ENABLED)
            {
                _advertisementController = AdvertisementManager.CreateController(AdNetworks.GoogleAdMob);
                _advertisementController.RequestInterstitial();
                _advertisementController.AdClosed += InterstitialClosed;
                _advertisementController.AdFailedToLoad += InterstitialAdFailedToLoad;
                _advertisementController.RequestRewardVideo();
                _advertisementController.RewardVideoRewarded += AdvertisementControllerOnRewardVideoRewarded;
            }
        }

        /// <summary>
        /// Restores normal time; a completed video grants a life, and anything else ends the game.
        /// </summary>
        private void AdvertisementControllerOnRewardVideoRewarded(object sender, RewardEventArgs rewardEventArgs)
        {
            Time.timeScale = 1;
            if (rewardEventArgs.IsComplete)
            {
                Score.IncreaseLive();
            }
            else
            {
                GameManager.instance.GameOver();
            }
        }

        private void InterstitialAdFailedToLoad(object sender, EventArgs e)
        {
            // A failed load counts as closed so code waiting on AdClosed can go on.
            AdClosed = true;
        }

        /// <summary>
        /// Cleared when ShowAds starts and set again once the interstitial closes or fails to load,
        /// or when there is no controller or no network.
        /// </summary>
        public bool AdClosed { get; private set; }

        private void InterstitialClosed(object sender, EventArgs e)
        {
            AdClosed = true;

        }

        /// <summary>
        /// Shows an interstitial only on a carrier or local network; without one, AdClosed is true
        /// on return.
        /// </summary>
        public void ShowAds(string screen)
        {
            Log.AppendLine("ShowAds");
            AdClosed = false;
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork
                || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                if (ADS_ENABLED)
                {
                    TrackEvent("ShowAds", screen);
                    if (_advertisementController != null)
                    {
                        _advertisementController.ShowInterstitial();
                    }
                    else
                    {
                        AdClosed = true;
                    }
                }
            }
            else
            {
                AdClosed = true;
            }
        }

        public void ShowRewardVideoAds()
        {
            // Needs the controller created by InitAds.
            _advertisementController.ShowRewardVideo();
        }

        /// <summary>
        /// Without a loaded reward video the game ends at once; otherwise the object tagged
        /// ItemTags.GUI shows the offer panel.
        /// </summary>
        public void AskShowRewardVideoAds()
        {
        	if (!_advertisementController.IsLoadedRewardVideo())
        	{
        		GameOver();
        		return;
        	}
			GameObject.FindGameObjectWithTag(ItemTags.GUI).GetComponent<GameGUIController>().ViewRewardVideoPanel();
        }

        private void LoadScene(string sceneName)
        {
            Application.LoadLevel(sceneName);
        }

        public void Pause()
        {
            // EndLevel is kept so pausing at the end of a level does not replace it; time stops in
            // every case.
            if (State != GameState.EndLevel)
            {
                State = GameState.Pause;
            }
            Time.timeScale = 0;
        }

        public void Menu()
        {
            State = GameState.Settings;
            TrackViewScreen("Menu");
            LoadScene(Screens.Settings);
        }

        public void EndGame()
        {
            State = GameState.EndGame;
            TrackViewScreen(Screens.EndGame);
            LoadScene(Screens.EndGame);
        }


        public void Resume()
        {
            // Mirrors Pause, keeping EndLevel and restoring normal time.
            if (State != GameState.EndLevel)
            {
                State = GameState.Running;
            }
            Time.timeScale = 1;
        }

        public void GameOver()
        {
            State = GameState.GameOver;
            // Resetting the score puts lives, points and level back to their starting values
            // before the game over screen.
            Score.Reset();
            TrackViewScreen(Screens.GameOver);
            LoadScene(Screens.GameOver);
        }


        public void SelectLevel()
        {
            TrackViewScreen(Screens.SelectLevel);
            LoadScene(Screens.SelectLevel);
        }
        /// <summary>
        /// IncreaseLevel records stars and reports the score, then the new level is saved as last
        /// played and raises MaxLevel when passed: leaving level 5 with MaxLevel 5 gives Level 6
        /// and MaxLevel 6.
        /// </summary>
        public void LevelUp()
        {
            Score.IncreaseLevel();
            Settings.LastLevel = Score.Level;
            if (Settings.MaxLevel < Score.Level)
            {
                Settings.MaxLevel = Score.Level;
            }
        }

        public void NextLevel()
        {
            // Event and screen are labelled with the current level, such as "Level 6".
            TrackEvent(string.Format("Level {0}", Score.Level), string.Format("Level {0}", Score.Level));
            TrackViewScreen(string.Format("Level {0}", Score.Level));
            LoadScene(Screens.NextLevel);
        }

        /// <summary>
        /// Starts the Game scene with level points cleared, state NotStart and normal time, keeping
        /// total points and level.
        /// </summary>
        public void PlayGame()
        {
            State = GameState.NotStart;
            Score.LevelPoints = 0;
            TrackEvent(string.Format("Level {0}", Score.Level), string.Format("Level {0}", Score.Level));
            Time.timeScale = 1;
            LoadScene("Game");
        }

        public void RestartGame()
        {
			Score.Reset();
		    // Reset sets the level to 1, so the last played level is restored before PlayGame.
		    Score.Level = Settings.LastLevel;
            PlayGame();
        }

        public void RateApp()
        {
            TrackEvent("RateApp", "RateApp");
            Application.OpenURL(string.Format("market://details?id={0}", PACKAGE_NAME));
        }

        private void OnDestroy()
        {
            // The log callback is a static event, so it is removed here to stop calls into this
            // destroyed object; the interstitial is freed too.
            Application.logMessageReceived -= HandleException;
            if (_advertisementController != null)
            {
                _advertisementController.DestroyInterstitial();
            }
        }

        public void Exit()
        {
            Application.Quit();
        }

        public ApplicationSettings ApplicationSettings
        {
            get
            {
                // Comes from the promo provider set up in Awake.
                return _promoSettingsProvider.Settings;
            }
        }

        public void AddToLog(string message)
        {
            Log.AppendLine(message);
        }

        /// <summary>
        /// Sends an event whose action is prefixed with the package name; does nothing without a
        /// tracker.
        /// </summary>
        public void TrackEvent(string category, string action)
        {
            if (tracker != null)
            {
                tracker.LogEvent(
                    new EventHitBuilder()
                       .SetEventCategory(category)
                       .SetEventAction(string.Format("{0} {1}", PACKAGE_NAME, action))
                       );
            }
        }

        /// <summary>
        /// Screen names get the same package name prefix.
        /// </summary>
        public void TrackViewScreen(string screenName)
        {
            if (tracker != null)
            {
                tracker.LogScreen(new AppViewHitBuilder().SetScreenName(string.Format("{0} {1}", PACKAGE_NAME, screenName)));
            }
        }

        public void TrackException(string threadName, Exception e)
        {
            if (tracker != null)
            {
                // Sends the exception message only, marked as non-fatal.
                tracker.LogException(new ExceptionHitBuilder().SetExceptionDescription(e.Message).SetFatal(false));
            }
        }

        /// <summary>
        /// Sends the text captured by HandleException, marked as fatal.
        /// </summary>
        private void TrackException()
        {
            if (tracker != null)
            {
                tracker.LogException(exceptionMsg, true);
            }
        }

    }

}
