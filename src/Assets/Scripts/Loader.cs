/*
 * Creates the game, sound and language manager prefabs in Awake, each only when that manager's
 * static instance is still null, so one already present is not created again.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class Loader : MonoBehaviour
    {
        public GameObject gameManager;
        public GameObject soundManager;
        public GameObject languageManager;

        private void Awake()
        {
            if (GameManager.instance == null)
            {
                Instantiate(gameManager);
            }
            if (SoundManagerController.instance == null)
            {
                Instantiate(soundManager);
            }
            if (LanguageManager.instance == null)
            {
                Instantiate(languageManager);
            }
        }
    }
}
