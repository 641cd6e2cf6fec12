/*
 * Start screen controller: holding Escape or the Menu key calls MenuButtonClick, which plays the
 * click and asks the game manager for the menu. Its left and right swipe hooks are overridden to
 * do nothing.
 */
using Assets.Scripts.Common;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.UI
{
    public class StartSceneController : SceneController
    {
        public StartSceneController()
            : base()
        {

        }

        private void Awake()
        {
        }

        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
            if (Input.GetKey(KeyCode.Escape) == true)
            {
                MenuButtonClick();
            }
            if (Input.GetKey(KeyCode.Menu) == true)
            {
                MenuButtonClick();
            }
        }

        public override void onLeft()
        {
        }

        public override void onRight()
        {
        }
    }
}
