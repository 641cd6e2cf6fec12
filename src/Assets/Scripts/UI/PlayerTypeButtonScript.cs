/*
 * Draws a player type button that can be selected or locked; the property setters keep the
 * selected and lock images, and whether the button can be pressed, in step with the stored flags.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class PlayerTypeButtonScript : MonoBehaviour
    {
        public Button Button;
        public Image TypeImage;
        public Image SelectedImage;
        public Image LockImage;

        private bool _isSelected;
        private bool _isLock;

        // Use this for initialization
        void Start()
        {
            // Start applies the stored flags again, so values set through the properties before
            // Start still show; Start itself leaves interactable unchanged.
            Button.enabled = true;
            LockImage.gameObject.SetActive(_isLock);
            SelectedImage.gameObject.SetActive(_isSelected);
        }

        // Update is called once per frame
        void Update()
        {

        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                SelectedImage.gameObject.SetActive(value);
                _isSelected = value;
            }
        }

        public bool IsLock
        {
            get { return _isLock; }
            set
            {
                _isLock = value;
                Button.interactable = !value;
                LockImage.gameObject.SetActive(value);
            }
        }
    }
}
