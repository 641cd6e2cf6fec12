/*
 * Marks the language button whose identifier matches the current language setting, checking again
 * on every frame in LateUpdate so a change made elsewhere shows without any extra call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class LanguageButtonController : MonoBehaviour
    {
        /// <summary>
        /// Language identifier
        /// </summary>
        public string Language;
        public Image SelectedImage;

        void Start()
        {
            SelectedImage.gameObject.SetActive(Assets.Scripts.GameManager.instance.Settings.Language == Language);
        }

        private void LateUpdate()
        {
            SelectedImage.gameObject.SetActive(Assets.Scripts.GameManager.instance.Settings.Language == Language);
        }
    }
}
