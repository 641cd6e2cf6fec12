/*
 * Base class for scene UI controllers. Each button handler plays the click sound through the sound
 * manager singleton, then passes the action to the game manager singleton. The direction hooks and
 * the menu, home and back hooks do nothing here, so a scene reacts to a swipe or key only by
 * overriding them. The resume and rate-app handlers are not virtual, so every scene uses them as
 * written.
 */
using UnityEngine;
using Assets.Scripts.Common;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Implementing IDirectionListener lets a SimpleDirectionGestureController on the same
    /// GameObject find this controller with GetComponent and send it swipes.
    /// </summary>
    public abstract class SceneController : MonoBehaviour, IDirectionListener
    {
        public virtual void OnMenuButtonClick()
        {

        }

        public virtual void OnHomeButtonClick()
        {
        }

        public virtual void OnBackButtonClick()
        {
        }

        public virtual void MenuButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.Menu();
        }

        /// <summary>
        /// Play and Restart both call RestartGame here, but each is virtual so a scene can override
        /// them separately.
        /// </summary>
        public virtual void PlayButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.RestartGame();
        }

        public virtual void ExitButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.EndGame();
        }

        public void ResumeButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.Resume();
        }

        public void RateAppButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.RateApp();
        }

        public virtual void RestartButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.RestartGame();
        }

        public virtual void LeaderBoardButtonClick()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);
            GameManager.instance.ShowLeaderBoard();
        }

        public virtual void onLeft()
        {

        }

        public virtual void onRight()
        {

        }

        public virtual void onUp()
        {

        }

        public virtual void onDown()
        {

        }
    }
}
