/*
 * Shows the game-over screen. It plays the game-over sound, then shows one randomly picked promo
 * item, or hides the promo button and texts when there are no items or the picked one is disabled.
 * Update adds up frame time and, once more than half a second has passed, sets the flag that lets
 * the overridden swipe and button handlers through to SceneController. Home and Escape go to the
 * menu through the base handler, which skips that delay, and Menu quits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common.Environment;
using Assets.Scripts.Common;

namespace Assets.Scripts.UI
{
    public class GameOverSceneController : SceneController
    {
        public Button AppButton;
        public Text AppText;
        public Text TryText;

        /// <summary>
        /// Set only when the picked promo item is enabled.
        /// </summary>
        private string packageName;
        private float startTime = 0;
        private bool activate;

        void Awake()
        {
            startTime = 0;
        }

        void Start()
        {
            SoundManagerController.instance.PlaySound(Sounds.GameOver);
            ApplicationSettings settings = GameManager.instance.ApplicationSettings;

            if (settings.PromoItems.Count == 0)
            {
                AppButton.gameObject.SetActive(false);
                AppText.gameObject.SetActive(false);
                TryText.gameObject.SetActive(false);
            }
            else
            {
                // One promo item is picked; if it is disabled, the button, its text and the retry
                // text are hidden.
                int rndIndex = Utility.GetRandom(settings.PromoItems.Count);
                PromoItem item = settings.PromoItems[rndIndex];

                if(item.Enabled)
                {
                    packageName = item.PackageName;
                    AppText.text = item.AppName;
                    AppButton.image.sprite = GetPromoSprite(item.GetImage());
                }
                else
                {
                    AppButton.gameObject.SetActive(false);
                    AppText.gameObject.SetActive(false);
                    TryText.gameObject.SetActive(false);
                }
            }
        }

        private Sprite GetPromoSprite(byte[] array)
        {
            // The 256x256 texture is kept as it is when no bytes are given; otherwise LoadImage
            // replaces it with the decoded image.
            Texture2D texture = new Texture2D(256, 256);
            if (array != null)
                texture.LoadImage(array);
           return Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        void Update()
        {
            if(!activate)
            {
                // The zero check marks the first frame: that frame's deltaTime starts the timer
                // and later frames add to it. For example, at 60 frames per second the flag is set
                // after 31 frames (31 × 0.0167 ≈ 0.52, which is more than 0.5).
                if (startTime == 0)
                {
                    startTime = Time.deltaTime;
                }
                else
                {
                    startTime += Time.deltaTime;
                }

                if(startTime>0.5)
                {
                    activate = true;
                }
            }

            // These calls go straight to SceneController's handler, so Home and Escape work even
            // before the half-second delay has passed.
            if (Input.GetKey(KeyCode.Home))
            {
                base.MenuButtonClick();
            }

            if (Input.GetKey(KeyCode.Escape))
            {
                base.MenuButtonClick();
            }
            
            if (Input.GetKey(KeyCode.Menu))
            {
                Application.Quit();
            }
        }

        /// <summary>
        /// The swipe overrides only return, and after the delay they still do nothing, so left,
        /// right and up swipes have no effect on this screen.
        /// </summary>
        public override void onLeft()
        {
            if (!activate)
                return;
        }

        public override void onRight()
        {
            if (!activate)
                return;
        }

        public override void onUp()
        {
            if (!activate)
                return;
        }

        public override void MenuButtonClick()
        {
            if (!activate)
                return;

            base.MenuButtonClick();
        }

        public override void RestartButtonClick()
        {
            if (!activate)
                return;

            base.RestartButtonClick();
        }

        public override void ExitButtonClick()
        {
            if (!activate)
                return;

            base.ExitButtonClick();
        }

        public void AppButtonClick()
        {
            Application.OpenURL(string.Format("market://details?id={0}", packageName));
        }
    }
}
