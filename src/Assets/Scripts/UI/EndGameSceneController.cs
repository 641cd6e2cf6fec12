/*
 * Shows the end screen. It hides all three promo buttons and labels, then shows a button and label
 * for each enabled promo item among the first three in the application settings, turning each
 * item's image bytes into a sprite. The first item also fills the modal panel, which appears only
 * when that item is enabled. The click handlers open a market URL for their item, Escape exits the
 * game and Menu calls the base menu handler.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common.Environment;
using Assets.Scripts.Common;

namespace Assets.Scripts.UI
{
    public class EndGameSceneController : SceneController
    {
        public Button AppButton1;
        public Button AppButton2;
        public Button AppButton3;
        public Text AppText1;
        public Text AppText2;
        public Text AppText3;
        public GameObject ModalPanel;

        /// <summary>
        /// A field stays null when its item is missing or disabled, and the matching click handler
        /// then returns early.
        /// </summary>
        private PromoItem _promoItem1;
        private PromoItem _promoItem2;
        private PromoItem _promoItem3;
        private ModalPanelController _modalPanelController;

        private float startTime = 0;
        private bool exitClicked;

        void Start()
        {
            _modalPanelController = ModalPanel.GetComponent<ModalPanelController>();
            // Everything starts hidden, so a slot with no enabled item stays invisible.
            AppButton1.gameObject.SetActive(false);
            AppText1.gameObject.SetActive(false);
            AppButton2.gameObject.SetActive(false);
            AppText2.gameObject.SetActive(false);
            AppButton3.gameObject.SetActive(false);
            AppText3.gameObject.SetActive(false);

            ApplicationSettings settings = GameManager.instance.ApplicationSettings;
            // With no promo items, the panel is hidden and the loop is skipped, so every button
            // stays hidden.
            if(settings.PromoItems.Count ==0)
            {
                ModalPanel.SetActive(false);
                return;
            }

            // The modal panel offers the first item, so it shows only when that item is enabled.
            ModalPanel.SetActive(settings.PromoItems[0].Enabled);
            // Only indices 0 to 2 match a branch, so items after the third are read but ignored,
            // and a disabled item leaves its slot hidden.
            for(int i=0; i<settings.PromoItems.Count; i++)
            {
                PromoItem item = settings.PromoItems[i];
                if (i == 0 && item.Enabled)
                {
                    _promoItem1 = item;
                    SetPromoInfo(AppButton1, AppText1, item);
                    _modalPanelController.PackageName = item.PackageName;
                    _modalPanelController.AppText.text = item.AppName;
                    _modalPanelController.AppButton.image.sprite = GetPromoSprite(item.GetImage());
                }
                else if(i == 1 && item.Enabled)
                {
                    _promoItem2 = item;
                    SetPromoInfo(AppButton2, AppText2, item);
                }
                else if (i == 2 && item.Enabled)
                {
                    _promoItem3 = item;
                    SetPromoInfo(AppButton3, AppText3, item);
                }
            }
        }

        void Awake()
        {
        }

        void Update()
        {
            // GetKey is true on every frame the key is held, so these handlers can run on several
            // frames of one press.
            if (Input.GetKey(KeyCode.Escape))
            {
                CloseButtonClick();
            }

            if (Input.GetKey(KeyCode.Menu))
            {
                MenuButtonClick();
            }
        }

        public void CloseButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.Exit();
        }

        void SetPromoInfo(Button appButton, Text appText, PromoItem item)
        {
            appButton.gameObject.SetActive(true);
            appButton.image.sprite = GetPromoSprite(item.GetImage());
            appText.gameObject.SetActive(true);
            appText.text = item.AppName;
        }

        private Sprite GetPromoSprite(byte[] array)
        {
            // The 256x256 texture is used as it is when there are no bytes; LoadImage resizes it
            // to the decoded image, so the sprite rect follows the loaded size, with the pivot at
            // the centre.
            Texture2D texture = new Texture2D(256, 256);
            if(array!=null)
                texture.LoadImage(array);
            return Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        public void App1ButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            // The click sound plays before the null check, so a tap on an empty slot still makes a
            // sound.
            if (_promoItem1 == null)
                return;

            Application.OpenURL(string.Format( "market://details?id={0}", _promoItem1.PackageName));
        }

        public void App2ButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            if (_promoItem2 == null)
                return;

            Application.OpenURL(string.Format("market://details?id={0}", _promoItem2.PackageName));
        }

        public void App3ButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            if (_promoItem3 == null)
                return;

            Application.OpenURL(string.Format("market://details?id={0}", _promoItem3.PackageName));
        }
    }
}
