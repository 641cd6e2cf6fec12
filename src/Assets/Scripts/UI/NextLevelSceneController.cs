/*
 * Screen shown before each level: it shows the level number, plays the level-up sound on the first
 * frame, and asks GameManager to start play once the summed frame time passes 1.1 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;

namespace Assets.Scripts.UI
{
    public class NextLevelSceneController : MonoBehaviour
    {
        public Text LevelNumber;
        private float startTime = 0;

        void Awake()
        {
            startTime = 0;
        }

        void Start()
        {
            LevelNumber.text = GameManager.instance.Score.Level.ToString();
        }

        void Update()
        {
            if (startTime == 0)
            {
                SoundManagerController.instance.PlaySound(Common.Sounds.LevelUp);
                startTime = Time.deltaTime;
            }
            else
            {
                startTime += Time.deltaTime;
            }

            if (startTime > 1.1f)
            {
                // Once past the threshold, this runs on every later frame until the scene changes.
                GameManager.instance.PlayGame();
            }
        }
    }
}
