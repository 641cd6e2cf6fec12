/*
 * Base for straight-track levels. Awake spawns the player. Start sets maxZ = 100 + 10 × level,
 * moves the scene's Finish-tagged object to maxZ + 2, and then places road tiles, coin rows, three
 * life items and finally the subclass's scenery. maxZ is set before any of these run, so
 * subclasses can read it in CreateLandscape.
 */
using Assets.Scripts.Common;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.World
{
    public abstract class BaseWorldCreator : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// A Finish-tagged object must exist in the scene, since Start sets its position without a
        /// check.
        /// </summary>
        private GameObject _finishGameObject;
        public GameObject RoadPrefab;
        public GameObject SilverCoinPrefab;
        public GameObject GoldCoinPrefab;
        public GameObject LiveItemPrefab;
        public List<GameObject> BarriersPrefabs;
        public List<GameObject> LandPrefabs;
        public List<GameObject> PlayerPrefabs;

        protected float maxZ;
        #endregion

        #region Private Methods
        private void Awake()
        {
            CreatePlayer();
        }
        // Use this for initialization
        private void Start()
        {
            // For example, level 2 gives maxZ = 120.
            maxZ = 100 + 10 * GameManager.instance.Score.Level;

            _finishGameObject = GameObject.FindGameObjectsWithTag(ItemTags.Finish).FirstOrDefault();
            _finishGameObject.transform.position = new Vector3(0, 0, maxZ + 2);

            CreadRoad();
            CreateCoins();
            CreateLiveItems();
            CreateLandscape();
        }

        private void CreatePlayer()
        {
            int playerId = (int)GameManager.instance.Settings.PlayerType;
            Instantiate(PlayerPrefabs[playerId], new Vector3(0, 0.02f, 0), PlayerPrefabs[playerId].transform.rotation);
        }
        private void CreadRoad()
        {
            // One tile every 2 units from z = 2 while z is below maxZ; maxZ = 120 gives 59 tiles,
            // the last at z = 118.
            for (int i = 2; i < maxZ; i += 2)
            {
                Instantiate(RoadPrefab, new Vector3(0, 0, i), RoadPrefab.transform.rotation);
            }
        }
        private void CreateLiveItems()
        {
            // One item in each of three bands: 10 to a third of maxZ, half to two thirds of it,
            // and five sixths of it to maxZ. maxZ = 120 gives 10–40, 60–80 and 100–120.
            float z = Random.Range(10, maxZ / 6 * 2);
            CreateLiveItem(z);

            z = Random.Range(maxZ / 6 * 3, maxZ / 6 * 4);
            CreateLiveItem(z);

            z = Random.Range(maxZ / 6 * 5, maxZ);
            CreateLiveItem(z);
        }

        private void CreateLiveItem(float z)
        {
            Instantiate(LiveItemPrefab, new Vector3(0.0f, 0.7f, z), LiveItemPrefab.transform.rotation);
        }

        /// <summary>
        /// One coin every 2 units, at each odd z plus 0.5. The first 12 coins are gold in the
        /// centre lane; after that, the lane and coin type change every 11 coins.
        /// </summary>
        private void CreateCoins()
        {
            float height = 0.7f;
            float start = 0.0f;
            int iItem = 0;
            int goldCount = 0;
            int silverCount = 0;
            bool isGold = true;
            var prefabGameObject = GoldCoinPrefab;
            for (int z = 1; z < maxZ; z = z + 2)
            {

                Instantiate(prefabGameObject, new Vector3(start, height, z + 0.5f), prefabGameObject.transform.rotation);
                // The coin just placed counts by its type.
                if(isGold)
                {
                    goldCount++;
                }
                else
                {
                    silverCount++;
                }
                if (iItem > 10)
                {
                    // The switch goes by turns to silver on the left and to gold on the right.
                    if (start == -0.7f)
                    {
                        start = 0.7f;
                        prefabGameObject = GoldCoinPrefab;
                        isGold = true;
                    }
                    else
                    {
                        start = -0.7f;
                        prefabGameObject = SilverCoinPrefab;
                        isGold = false;
                    }
                    iItem = 0;
                }


                iItem++;
            }

            // Replaces the maximum score with a count that weights gold coins by 2 and silver ones
            // by 1.
            GameManager.instance.Score.CurrentLevelMaxPoint = goldCount * 2 + silverCount;
        }
        #endregion



        /// <summary>
        /// Called last in Start, after maxZ and the road are in place.
        /// </summary>
        protected abstract void CreateLandscape();
    }

}
