/*
 * Shows one group of level buttons at a time. The group is instantiated from LevelPanelPrefab
 * under this object and given currentNumber, and the up and down handlers step that number and
 * rebuild the group. currentGroup holds the single live group, so each step destroys the old one
 * before creating the next. Left and right swipes are overridden to do nothing.
 */
using Assets.Scripts.Common;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.UI
{
    public class SelectLevelSceneController : SceneController
    {
        public GameObject LevelPanelPrefab;
        private GameObject currentGroup;
        /// <summary>
        /// Defaults to 0, so the group built in Start is group 0.
        /// </summary>
        private Int32 currentNumber;

        public SelectLevelSceneController()
            : base()
        {
        }

        private void Awake()
        {
        }

        // Use this for initialization
        private void Start()
        {
            CreateGroupButons();
        }

        private void CreateGroupButons()
        {
            currentGroup = GameObject.Instantiate(LevelPanelPrefab);
            currentGroup.transform.SetParent(this.transform, false);
            // Resets the instance's local scale to 1 after it is parented under this object.
            currentGroup.transform.localScale = new Vector3(1, 1, 1);
            GroupButtonsController groupButtonsController = currentGroup.GetComponent<GroupButtonsController>();
            groupButtonsController.Number = currentNumber;
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKey(KeyCode.Home) == true)
            {
            }
            if (Input.GetKey(KeyCode.Escape) == true)
            {
            }
            if (Input.GetKey(KeyCode.Menu) == true)
            {
            }
        }

        public override void onLeft()
        {
        }

        public override void onRight()
        {
        }

        public void UpLevelsClickButton()
        {
            SoundManagerController.instance.PlaySound(Sounds.Click);

            currentNumber += 1;
            // Destroy takes effect only at the end of the frame, so the old group is hidden first
            // to keep it from showing beside the new one for that frame.
            currentGroup.SetActive(false);
            GameObject.Destroy(currentGroup);

            CreateGroupButons();
        }

        public void DownLevelClickButton()
        {
            // At group 0 the handler returns before the click sound, so the number never goes
            // below zero.
            if (currentNumber == 0)
            {
                return;
            }

            SoundManagerController.instance.PlaySound(Sounds.Click);

            currentNumber -= 1;
            currentGroup.SetActive(false);
            GameObject.Destroy(currentGroup);

            CreateGroupButons();
        }
    }
}
