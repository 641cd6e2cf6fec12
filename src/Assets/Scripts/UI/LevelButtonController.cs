/*
 * Draws one level button. The button is locked and cannot be pressed until the saved MaxLevel
 * reaches its level, except that level 1 is open when MaxLevel is 0. Unlocked buttons show full or
 * empty stars from the stored star count, and a click saves the level as LastLevel and restarts
 * the game. The selected button is tinted at Start, and UnSelected turns it back to white.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common;

namespace Assets.Scripts.UI
{
    public class LevelButtonController : MonoBehaviour
    {
        public Text ButtonText;
        public Image LockImage;
        public Image ImageStar1;
        public Image ImageStar2;
        public Image ImageStar3;
        public Image ImageStarEmpty1;
        public Image ImageStarEmpty2;
        public Image ImageStarEmpty3;
        public int Level;
        private bool _enabled;

        public bool IsSelected;

        public GroupButtonsController PanelButtonsController;

        // Use this for initialization
        void Start() {
            _enabled = GameManager.instance.Settings.MaxLevel < Level;

            // The first branch opens level 1 in a fresh game; otherwise a level is open when
            // MaxLevel is at least that level, so MaxLevel 4 opens levels 1 to 4.
            if (GameManager.instance.Settings.MaxLevel == 0 && Level == 1)
            {
                _enabled = true;
            }
            else
            {
                _enabled = GameManager.instance.Settings.MaxLevel >= Level;
            }

            LockImage.gameObject.SetActive(!_enabled);
            GetComponent<Button>().interactable = _enabled;
            SetStarVisible();

            ButtonText.text = string.Format("{0}\nLevel", Level);

            if(IsSelected)
            {
                // Color takes channels from 0 to 1; this is the tint for the selected button.
                GetComponent<Image>().color = new Color(0.31f, 0.157f, 0.706f);
            }

        }

        public void SetStarVisible()
        {
            if(_enabled)
            {
                int starCount = 0;
                // Stars are read only for levels strictly below MaxLevel, so the level equal to
                // MaxLevel shows three empty stars.
                if (GameManager.instance.Settings.MaxLevel > Level)
                {
                    starCount = GameManager.instance.Settings.GetStarCount(Level);
                }

                SetVisibleStar((starCount >= 1), ImageStar1, ImageStarEmpty1);
                SetVisibleStar((starCount >= 2), ImageStar2, ImageStarEmpty2);
                SetVisibleStar((starCount >= 3), ImageStar3, ImageStarEmpty3);
            }
            else
            {
                ImageStar1.gameObject.SetActive(false);
                ImageStarEmpty1.gameObject.SetActive(false);
                ImageStar2.gameObject.SetActive(false);
                ImageStarEmpty2.gameObject.SetActive(false);
                ImageStar3.gameObject.SetActive(false);
                ImageStarEmpty3.gameObject.SetActive(false);
            }
        }

        private void SetVisibleStar(bool visible, Image fullStar, Image emptyStar)
        {
            fullStar.gameObject.SetActive(visible);
            emptyStar.gameObject.SetActive(!visible);
        }

        public void ButtonClick()
        {
            // A locked button neither plays the click nor changes LastLevel.
            if (!_enabled)
                return;

            SoundManagerController.instance.PlaySound(Sounds.Click);

            GameManager.instance.Settings.LastLevel = Level;

            GameManager.instance.RestartGame();
        }

        public void UnSelected()
        {
            if (!_enabled)
                return;

            // 255/255 gives 1.0 for each channel, which is plain white; a locked button keeps its
            // colour.
            GetComponent<Image>().color = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);
        }
    }
}
