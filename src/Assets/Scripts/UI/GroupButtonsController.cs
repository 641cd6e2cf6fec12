/*
 * Builds one page of level buttons: a grid of five rows and three columns of prefabs whose levels
 * run on from Number × 15 + 1, with the button for the current level marked as selected.
 * UnselectButton keeps at most one button highlighted by clearing the old selection when another
 * level takes over.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common.Environment;

namespace Assets.Scripts.UI
{
    public class GroupButtonsController : MonoBehaviour
    {
        public GameObject LevelButtonPrefab;
        private LevelButtonController _selectedLevelController;
        public int Number;

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
            // Each group holds 15 levels, so Number 0 covers levels 1 to 15 and Number 2 covers
            // levels 31 to 45.
            int buttonLevel = (Number * 15) + 1;

            float yPos = 1140;
            
            // Rows step down by 500 from y 1140, and the columns sit at x -600, 0 and 600, so the
            // last row lands at y -860.
            for(int row = 0; row < 5; row++)
            {
                float xPos = -600;

                for (int i = 0; i < 3; i++)
                {
                    GameObject button = Instantiate(LevelButtonPrefab);
                    // Passing false keeps the prefab's local layout instead of its world position.
                    button.transform.SetParent(transform, false);
                    button.transform.localScale = new Vector3(1, 1, 1);

                    RectTransform rt = button.GetComponent<RectTransform>();
                    rt.localPosition = new Vector3(xPos, yPos, 0.0f);

                    LevelButtonController levelButtonController = button.GetComponent<LevelButtonController>();
                    levelButtonController.Level = buttonLevel;
                    levelButtonController.PanelButtonsController = this;
                    if (buttonLevel == GameManager.instance.Score.Level)
                    {
                        _selectedLevelController = levelButtonController;
                        levelButtonController.IsSelected = true;
                    }
                    else
                    {
                        levelButtonController.IsSelected = false;
                    }
                    xPos += 600;
                    buttonLevel++;
                }
                yPos -= 500;
            }
        }

        public void UnselectButton(LevelButtonController controller)
        {
            // Selecting the same level again leaves its highlight as it is.
            if (_selectedLevelController != null && _selectedLevelController.Level != controller.Level)
            {
                _selectedLevelController.UnSelected();
            }
            _selectedLevelController = controller;
        }
    }
}
