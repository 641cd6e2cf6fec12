/*
 * Places collectible coins on one track tile and reports how many it placed. CreateItems is the
 * entry point: it stores the prefabs, builds StartCoordinate from LivePoint's x and z plus the
 * given height, and calls the one layout method that matches Direction. Each layout method works
 * out a center point and two side points around StartCoordinate and passes them to CreateOneEnemy.
 * CreateOneEnemy uses random draws to instantiate zero to three coins three units above those
 * points. Every coin is kept in Childs so DestroyChilds can remove the tile's items, and the coin
 * count is added to the level's maximum score.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Common;
using Assets.Scripts.World;

namespace Assets.Scripts
{
    public class BlockController : MonoBehaviour
    {
        /// <summary>
        /// Distance from StartCoordinate to the center point along the travel axis, used by the
        /// Forward, turn and horizontal layouts.
        /// </summary>
        private const float ENEMY_START = 2f;
        private const float ENEMY_STEP = 8f;
        /// <summary>
        /// Sideways offset from the center line to the left and right points; with StartCoordinate
        /// (10, 0, 20) the Forward layout puts them at x 7.75 and 12.25.
        /// </summary>
        private const float COINS_STEP = 2.25f;

        private const bool ENEMY_EXIST = false;
        private const bool LIVE_EXIST = false;

        public Direction Direction;
        private List<GameObject> _childs;

        /// <summary>
        /// Length of the tile along z; the LeftToForward and RightToForward layouts place all three
        /// points half of it ahead of StartCoordinate.
        /// </summary>
        public float TileLenght;
        public GameObject CoinPrefab;
        public GameObject LiveItemPrefab;
        /// <summary>
        /// Its world x and z, together with the height passed to CreateItems, make StartCoordinate,
        /// so it must be assigned before CreateItems runs.
        /// </summary>
        public GameObject LivePoint;
        private Transform _transform;

        public int Lines;
        public List<GameObject> EnemyPrefab;

        public Vector3 StartCoordinate;

        /// <summary>
        /// Coins placed by the current CreateItems call; it is reset at the start of that call and
        /// added to the level maximum at the end.
        /// </summary>
        private int _coinsCount;
        /// <summary>
        /// Creates the list on first access, so AddChild, coin placement and DestroyChilds work
        /// even when nothing has been added yet.
        /// </summary>
        protected List<GameObject> Childs
        {
            get { return _childs ?? (_childs = new List<GameObject>()); }
        }

        private bool _liveItem = true;
        private int index;

        // Use this for initialization
        void Start()
        {
            _transform = GetComponent<Transform>();
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void AddChild(GameObject child)
        {
            Childs.Add(child);
        }

        /// <summary>
        /// Destroys every object tracked in Childs, which includes each coin placed by
        /// CreateOneEnemy.
        /// </summary>
        public void DestroyChilds()
        {
            foreach (var child in Childs)
            {
                Destroy(child);
            }
        }

        /// <summary>
        /// Forward layout: the center is ENEMY_START ahead in z, and the sides are COINS_STEP to
        /// each side in x at the start z. With StartCoordinate (10, 0, 20) this gives center (10,
        /// 0, 22), left (7.75, 0, 20) and right (12.25, 0, 20).
        /// </summary>
        private void EnemyForward()
        {
            var coordinate = StartCoordinate + new Vector3(0, 0, ENEMY_START);
            var coordinateLeft = StartCoordinate + new Vector3(-COINS_STEP, 0f, 0);
            var coordinateRight = StartCoordinate + new Vector3(COINS_STEP, 0f, 0);

            CreateOneEnemy(coordinateLeft, coordinate, coordinateRight, false, 40);
        }

        /// <summary>
        /// Left-turn layout: the center is ENEMY_START back along x, and the sides are offset along
        /// z with left at negative z. These are the same points EnemyLeftHorizontal computes.
        /// </summary>
        private void EnemyForwardToLeft()
        {
            var coordinate = StartCoordinate - new Vector3(ENEMY_START, 0, 0);
            var coordinateLeft = StartCoordinate + new Vector3(0, 0, -COINS_STEP);
            var coordinateRight = StartCoordinate + new Vector3(0, 0, COINS_STEP);

            CreateOneEnemy(coordinateLeft, coordinate, coordinateRight, true, 65);
        }

        /// <summary>
        /// Mirror of EnemyForwardToLeft: the center is ENEMY_START along positive x, and the left
        /// point is at positive z, so left and right are swapped compared with the left-turn case.
        /// </summary>
        private void EnemyForwardToRight()
        {

            var coordinate = StartCoordinate + new Vector3(ENEMY_START, 0, 0);
            var coordinateLeft = StartCoordinate + new Vector3(0, 0, COINS_STEP);
            var coordinateRight = StartCoordinate + new Vector3(0, 0, -COINS_STEP);

            CreateOneEnemy(coordinateLeft, coordinate, coordinateRight, true, 65);
        }

        /// <summary>
        /// All three points sit half a tile ahead in z. With TileLenght 10 and StartCoordinate (0,
        /// 0, 0) they are (-2.25, 0, 5), (0, 0, 5) and (2.25, 0, 5). EnemyRightToForward computes
        /// the same points.
        /// </summary>
        private void EnemyLeftToForward()
        {
            var coordinate = StartCoordinate + new Vector3(0, 0, TileLenght / 2f);
            var coordinateLeft = StartCoordinate + new Vector3(-COINS_STEP, 0f, TileLenght / 2f);
            var coordinateRight = StartCoordinate + new Vector3(COINS_STEP, 0f, TileLenght / 2f);
            CreateOneEnemy(coordinateLeft, coordinate, coordinateRight, false, 55);
        }

        private void EnemyRightToForward()
        {
            var coordinate = StartCoordinate + new Vector3(0, 0, TileLenght / 2f);
            var coordinateLeft = StartCoordinate + new Vector3(-COINS_STEP, 0f, TileLenght / 2f);
            var coordinateRight = StartCoordinate + new Vector3(COINS_STEP, 0f, TileLenght / 2f);
            CreateOneEnemy(coordinateLeft, coordinate, coordinateRight, false, 55);
        }

        /// <summary>
        /// Horizontal layouts use the same points as the matching turn layout: the center is
        /// shifted ENEMY_START along x and the sides are offset along z.
        /// </summary>
        private void EnemyRightHorizontal()
        {
            var coordinate = StartCoordinate + new Vector3(ENEMY_START, 0, 0);
            var coordinateLeft = StartCoordinate + new Vector3(0, 0, COINS_STEP);
            var coordinateRight = StartCoordinate + new Vector3(0, 0, -COINS_STEP);
            CreateOneEnemy(coordinateLeft, coordinate, coordinateRight, true, 45);
        }

        private void EnemyLeftHorizontal()
        {
            var coordinate = StartCoordinate - new Vector3(ENEMY_START, 0, 0);
            var coordinateLeft = StartCoordinate + new Vector3(0, 0, -COINS_STEP);
            var coordinateRight = StartCoordinate + new Vector3(0, 0, COINS_STEP);
            CreateOneEnemy(coordinateLeft, coordinate, coordinateRight, true, 45);
        }

        /// <summary>
        /// Fills one set of lane points with coins and returns the pattern draw. The value from
        /// Utility.GetRandom(6) picks the pattern: 0 gives a right or middle coin, 1 gives a left
        /// or right coin, 2 gives a left or middle coin, and any other value tries left, right and
        /// middle each on its own.
        /// </summary>
        private int CreateOneEnemy(Vector3 coordinateLeft, Vector3 coordinate, Vector3 coordinateRight, bool rotate,
                                   int probability)
        {
            var random = Utility.GetRandom(6);
            // The drawn index is used to read EnemyPrefab, so the list must contain an element at
            // that index.
            index = Utility.GetRandom(EnemyPrefab.Count);
            var enemyPrefab = EnemyPrefab[index];
            Vector3 enemyPosition = Vector3.zero;
            if (index == 0)
            {
                enemyPosition = new Vector3(0f, 1f, 0f);
            }
            if (index == 2)
            {
                enemyPosition = new Vector3(0f, 1f, 0f);
            }
            if (index == 3)
            {
                enemyPosition = new Vector3(0f, .5f, 0f);
            }
            if (index == 1)
            {
                enemyPosition = new Vector3(0f, 1f, 0f);
            }

            GameObject enemy = null;
            switch (random)
            {
                case 0:
                    Utility.GetRandom(100);
                    // A draw above 50 places the right coin; otherwise the middle one is placed.
                    if (Utility.GetRandom(100) > 50)
                    {
                        // Coins sit 3 units above the lane point and keep the prefab's own
                        // rotation; each one is tracked in Childs and counted toward the level
                        // maximum.
                        var coinRight = Instantiate(CoinPrefab, coordinateRight + new Vector3(0, 3f, 0),
                                                    CoinPrefab.transform.rotation);
                        coinRight.name = "Right Coin 1";
                        Childs.Add(coinRight);
                        _coinsCount++;
                    }
                    else
                    {
                        var live = _liveItem ? Utility.GetRandom(100) > 90 : false;
                        var coinMiddle = Instantiate(CoinPrefab, coordinate + new Vector3(0, 3f, 0),
                                                     CoinPrefab.transform.rotation);
                        coinMiddle.name = "Middle Coin 1";
                        Childs.Add(coinMiddle);
                        _coinsCount++;
                    }

                    break;

                case 1:
                    Utility.GetRandom(100);
                    // A draw above 50 puts the coin on the left point; otherwise it goes on the
                    // right.
                    if (Utility.GetRandom(100) > 50)
                    {
                        var coinLeft = Instantiate(CoinPrefab, coordinateLeft + new Vector3(0, 3f, 0),
                                                   CoinPrefab.transform.rotation);
                        coinLeft.name = "Left Coin 2";
                        Childs.Add(coinLeft);
                        _coinsCount++;
                    }
                    else
                    {
                        var live = _liveItem ? Utility.GetRandom(100) > 90 : false;
                        var coinRight = Instantiate(CoinPrefab, coordinateRight + new Vector3(0, 3f, 0),
                                                    CoinPrefab.transform.rotation);
                        coinRight.name = "Right Coin 2";
                        Childs.Add(coinRight);
                        _coinsCount++;
                    }

                    break;
                case 2:
                    Utility.GetRandom(100);
                    // A draw above 50 puts the coin on the left point; otherwise it goes in the
                    // middle.
                    if (Utility.GetRandom(100) > 50)
                    {
                        var coinLeft = Instantiate(CoinPrefab, coordinateLeft + new Vector3(0, 3f, 0),
                                                   CoinPrefab.transform.rotation);
                        coinLeft.name = "Left Coin 3";
                        Childs.Add(coinLeft);
                        _coinsCount++;
                    }
                    else
                    {
                        var live = _liveItem ? Utility.GetRandom(100) > 60 : false;
                        var coinMiddle = Instantiate(CoinPrefab, coordinate + new Vector3(0, 3f, 0),
                                                     CoinPrefab.transform.rotation);
                        coinMiddle.name = "Middle Coin 3";
                        Childs.Add(coinMiddle);
                        _coinsCount++;
                    }

                    break;
                // Each of the three points gets its own draw, so this case can place none, some or
                // all three coins, and each one is counted separately.
                default:
                    if (Utility.GetRandom(100) > 50)
                    {
                        var coinLeft = Instantiate(CoinPrefab, coordinateLeft + new Vector3(0, 3f, 0),
                                                   CoinPrefab.transform.rotation);
                        coinLeft.name = "Left Coin 0";
                        Childs.Add(coinLeft);
                        _coinsCount++;
                    }
                    if (Utility.GetRandom(100) > 50)
                    {
                        var coinRight = Instantiate(CoinPrefab, coordinateRight + new Vector3(0, 3f, 0),
                                                    CoinPrefab.transform.rotation);
                        coinRight.name = "Right Coin 0";
                        Childs.Add(coinRight);
                        _coinsCount++;
                    }
                    if (Utility.GetRandom(100) > 50)
                    {
                        var coinMiddle = Instantiate(CoinPrefab, coordinate + new Vector3(0, 3f, 0),
                                                     CoinPrefab.transform.rotation);
                        coinMiddle.name = "Middle Coin 0";
                        Childs.Add(coinMiddle);
                        _coinsCount++;
                    }

                    break;
            }

            if (enemy != null)
            {
                Childs.Add(enemy);
                enemy.transform.parent = _transform;

                if (rotate)
                {
                    enemy.transform.rotation= Quaternion.LookRotation(enemy.transform.right*-1);
                }
            }
            return random;
        }

        /// <summary>
        /// Call once per tile after LivePoint and Direction are set. The count is reset first, so
        /// only this call's coins are added to the level maximum.
        /// </summary>
        public void CreateItems(GameObject coinPrefab, GameObject liveItem, float y)
        {
            _coinsCount = 0;
            // The Transform is fetched again here so it is set even when this runs before Start.
            _transform = GetComponent<Transform>();
            CoinPrefab = coinPrefab;
            LiveItemPrefab = liveItem;
            // Only the height comes from y; x and z follow LivePoint, so the items line up with it
            // in the horizontal plane.
            StartCoordinate = new Vector3(LivePoint.transform.position.x, y, LivePoint.transform.position.z);
            // Direction selects one layout. A value that none of these checks match places no
            // coins and adds nothing to the score.
            if (Direction == Direction.Forward) EnemyForward();
            if (Direction == Direction.LeftHorizontal) EnemyLeftHorizontal();
            if (Direction == Direction.RightHorizontal) EnemyRightHorizontal();
            if (Direction == Direction.ForwardToLeft) EnemyForwardToLeft();
            if (Direction == Direction.ForwardToRight) EnemyForwardToRight();
            if (Direction == Direction.LeftToForward) EnemyLeftToForward();
            if (Direction == Direction.RightToForward) EnemyRightToForward();
            // Adds this tile's coins to the level's reachable point total; if three coins were
            // placed, the maximum grows by 3.
            GameManager.instance.Score.CurrentLevelMaxPoint += _coinsCount;
        }

    }
}
