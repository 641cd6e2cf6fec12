/*
 * Pause scene that maps swipes to actions: left resumes through the GameGUIController found by the
 * GUI tag, right goes to the menu, up exits, and the Menu key quits the application.
 */
using Assets.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class PauseSceneController : SceneController
    {

        void Awake()
        {
        }

        void Start()
        {
        }

        void Update()
        {
            if (Input.GetKey(KeyCode.Menu))
            {
                Application.Quit();
            }
        }

        public override void onLeft()
        {
            GameObject.FindGameObjectWithTag(ItemTags.GUI).GetComponent<GameGUIController>().ResumeButtonClick();
        }

        public override void onRight()
        {
            MenuButtonClick();
        }

        public override void onUp()
        {
            ExitButtonClick();
        }
    }
}
