/*
 * Popup for one promo app: the end screen fills in its package name, label and image, the app
 * button opens a market URL for that package, and close hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class ModalPanelController : MonoBehaviour
    {
        public Button CloseButton;
        public Button AppButton;
        public Text AppText;
        public string PackageName;

        void Start()
        {
        }

        void Update()
        {
        }

        public void AppButtonClick()
        {
            Application.OpenURL(string.Format("market://details?id={0}", PackageName));
        }

        public void CloseButtonClick()
        {
            this.gameObject.SetActive(false);
        }

    }
}
