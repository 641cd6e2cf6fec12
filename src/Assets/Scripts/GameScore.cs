/*
 * Holds the player's level, points and lives and turns level points into star ratings. Each point
 * adds one to both the level and total counters; IncreaseLevel rates the level, reports to
 * GameManager, then clears level points and advances. Losing the last life hands over to
 * GameManager for a reward video offer.
 */
using UnityEngine;
using Assets.Scripts.Common;

namespace Assets.Scripts
{
    public class GameScore : MonoBehaviour
    {
        /// <summary>
        /// Lives are capped here, so IncreaseLive adds nothing while lives are full.
        /// </summary>
        private const int MAX_LIVE = 1;
        public int Level;
        public int LevelPoints;
        public int Points;
        public int Live;
        /// <summary>
        /// Total coins on the level, set to zero by WorldManager and used as the base for stars.
        /// </summary>
        public int CurrentLevelMaxPoint;

        private void Awake()
        {
            Live = MAX_LIVE;
            Level = 1;
        }
        public void IncreasePoints()
        {
            LevelPoints++;
            Points++;
        }

        /// <summary>
        /// Order matters: the rating and reports use the finished level's values before LevelPoints
        /// is cleared and Level advances.
        /// </summary>
        public void IncreaseLevel()
        {
            UpdateLevelResult();
            GameManager.instance.UpdateScore(Points, Level);
            LevelPoints = 0;
            Level++;
        }

        public void IncreaseLive()
        {
            if (Live == MAX_LIVE)
            {
                return;
            }
            Live++;
        }

        public void DecreaseLive()
        {
            // Reaching zero lives starts the reward video offer.
            Live--;
            if (Live == 0)
            {
                GameManager.instance.AskShowRewardVideoAds();
            }
        }

        public void Reset()
        {
            Live = MAX_LIVE;
            LevelPoints = 0;
            Points = 0;
            Level = 1;
        }

        /// <summary>
        /// One star each for more than 20, 40 and 60 percent: with a maximum of 50, both 25 and
        /// exactly 30 points give 2 stars.
        /// </summary>
        private void UpdateLevelResult()
        {
            var stars = 0;
            if (LevelPoints > CurrentLevelMaxPoint * 0.2)
            {
                stars++;
            }
            if (LevelPoints > CurrentLevelMaxPoint * 0.4)
            {
                stars++;
            }
            if (LevelPoints > CurrentLevelMaxPoint * 0.6)
            {
                stars++;
            }
            GameManager.instance.Settings.UpdateLevelResult(Level, stars);
        }
        /// <summary>
        /// Uses 10, 20 and 25 percent thresholds: with a maximum of 40, 9 points give 2 stars and
        /// 11 give 3.
        /// </summary>
        public int GetStarsCount()
        {
            var stars = 0;
            if (LevelPoints > CurrentLevelMaxPoint * 0.1)
            {
                stars++;
            }
            if (LevelPoints > CurrentLevelMaxPoint * 0.2)
            {
                stars++;
            }
            if (LevelPoints > CurrentLevelMaxPoint * 0.25)
            {
                stars++;
            }
            return stars ;
        }
    }
}
