/*
 * Reward video prompt: close restores the normal time scale and ends the game, while watch hides
 * the panel and asks GameManager for the reward video.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class RewardVideoPanelController : MonoBehaviour
    {
        public void CloseButtonClick()
        {
            Time.timeScale = 1;
            GameManager.instance.GameOver();
        }

        public void WatchButtonClick()
        {
            gameObject.SetActive(false);
            GameManager.instance.ShowRewardVideoAds();
        }

    }
}
