/*
 * Builds a random winding track of road pieces at scene start, ends it with a finish piece, and
 * puts coins and barriers on the pieces. Awake sets the road material on the forward prefab,
 * spawns the player and runs CreateWay. CreateWay loops over a state machine held in _direction:
 * each step method moves _position one step, places one piece there and picks the next state at
 * random. Climbs raise _position.y, so later pieces sit higher and CreateStepBlock fills the gap
 * below them. CreateCoins adds to _points as pieces are made, and Awake then stores that total as
 * the level's maximum score.
 */
using Assets;
using Assets.Scripts;
using Assets.Scripts.World;
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;


namespace Assets.Scripts.World
{
    public class BaseWayWorldCreator : MonoBehaviour
    {
        #region Fields

        public GameObject UpPrefab;
        public GameObject ForwardPrefab;
        public GameObject TurnPrefab;
        public GameObject FinishPrefab;
        public GameObject GoldCoinPrefab;
        public GameObject SilverCoinPrefab;
        public GameObject StepBlockPrefab;
        /// <summary>
        /// CreateBox picks an index from 0 to 3 here, so this list needs at least four entries.
        /// </summary>
        public List<GameObject> BarriersPrefab;
        /// <summary>
        /// Indexed by the player type from settings; entry 0 is the fallback when that fails.
        /// </summary>
        public List<GameObject> PlayerPrefabs;
        /// <summary>
        /// Chosen in turn by level number in SetRoadMaterial.
        /// </summary>
        public List<Material> Materials;

        /// <summary>
        /// Sum of coin values placed so far: 2 per gold and 1 per silver coin, counted only for
        /// coins on pieces that run along z.
        /// </summary>
        private int _points;

        /// <summary>
        /// Centre of the piece placed most recently. It starts at the origin and each step method
        /// moves it before placing, so the first piece lands at z = 2.7.
        /// </summary>
        private Vector3 _position;
        /// <summary>
        /// Kind of piece the next loop iteration places; each step method sets it after placing its
        /// own piece.
        /// </summary>
        private Direction _direction;
        /// <summary>
        /// Kind of the piece placed last, which Finish uses to place and turn the finish piece.
        /// </summary>
        private Direction _directionPrevius;
        /// <summary>
        /// Distance between piece centres on x and z, and the rise of one ramp on y.
        /// </summary>
        private float stepX = 2.7f;
        private float stepZ = 2.7f;
        private float stepY = 0.914f;
        /// <summary>
        /// Number of pieces before the finish; CreateWay recomputes it from the level.
        /// </summary>
        private int _levelLength = 30;

        /// <summary>
        /// A straight run longer than FORWARD_MAX turns or climbs next, and a sideways run longer
        /// than HORIZONTAL_MAX turns back forward.
        /// </summary>
        private const int FORWARD_MAX = 6;
        private const int HORIZONTAL_MAX = 6;
        /// <summary>
        /// Straight pieces since the last turn or climb; climb steps add to it as well.
        /// </summary>
        private int countForward;
        /// <summary>
        /// Sideways pieces in the current run, shared by left and right runs.
        /// </summary>
        private int countHorizontal;

        private int level;
        /// <summary>
        /// Slot chosen by the last CreateBox call. It starts at 0, so the first barrier is never in
        /// the centre slot.
        /// </summary>
        private int previusPos;
        #endregion

        #region Events
        /// <summary>
        /// The order matters: the material must be on the prefab before CreateWay clones it, and
        /// _points must be 0 before CreateWay adds coin values.
        /// </summary>
        void Awake()
        {
            SetRoadMaterial();
            _points = 0;
            CreatePlayer();
            CreateWay();
            
            // Without a GameManager the score is not stored and the exception is ignored.
            try
            {
                GameManager.instance.Score.CurrentLevelMaxPoint = _points;
            }
            catch { }
        }
        void Update()
        {

        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Changes the renderer on the prefab's child, so every forward piece cloned afterwards
        /// gets this material. For example, level 5 with 3 materials uses index 2. An empty
        /// Materials list or a missing GameManager throws, the exception is caught, and the prefab
        /// is left as it was.
        /// </summary>
        private void SetRoadMaterial()
        {
            try
            {
                var index = GameManager.instance.Score.Level % Materials.Count;
                var road = ForwardPrefab.transform.FindChild("RoadQuard");
                if (road != null)
                {
                    road.gameObject.GetComponent<Renderer>().material = Materials[index];
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Any failure to read the player type, or a type past the end of PlayerPrefabs, falls back
        /// to the first prefab.
        /// </summary>
        private void CreatePlayer()
        {
            try
            {
                int playerId = (int)GameManager.instance.Settings.PlayerType;
                Instantiate(PlayerPrefabs[playerId], new Vector3(0,0,0), PlayerPrefabs[playerId].transform.rotation);
            }
            catch (Exception)
            {
                Instantiate(PlayerPrefabs[0], new Vector3(0, 0, 0), PlayerPrefabs[0].transform.rotation);
            }
        }
        private void CreateWay()
        {
            //get level
            try
            {
                level = GameManager.instance.Score.Level;
                // The length grows by 5 per level from 30 and is capped at 90, which is reached at
                // level 12; for example, level 3 gives 45 pieces.
                _levelLength = _levelLength + 5 * level;
                if (_levelLength > 90)
                    _levelLength = 90;
            }
            catch (Exception)
            {
                // Without a GameManager, level 10 and 50 pieces are used.
                level = 10;
                _levelLength = 50;
            }


            // Every track starts with a straight piece next to the origin.
            _direction = Direction.Forward;
            _position = new Vector3(0, 0, 0);
            // Each iteration places one piece chosen by _direction and sets _direction for the
            // next one, so the pieces join end to end.
            for (int i = 0; i < _levelLength; i++)
            {
                switch (_direction)
                {
                    case Direction.Forward:
                        Forward(i);
                        break;
                    case Direction.ForwardToRight:
                        ForwardToRight(i);
                        break;
                    case Direction.ForwardToLeft:
                        ForwardToLeft(i);
                        break;
                    case Direction.LeftToForward:
                        LeftToForward(i);
                        break;
                    case Direction.RightToForward:
                        RightToForward(i);
                        break;
                    case Direction.LeftHorizontal:
                        LeftHorizontal(i);
                        break;
                    case Direction.RightHorizontal:
                        RightHorizontal(i);
                        break;
                    case Direction.ForwardUp:
                        ForwardUp(i);
                        break;
                    case Direction.LeftUp:
                        LeftUp(i);
                        break;
                    case Direction.RightUp:
                        RightUp(i);
                        break;
                    default:
                        break;
                }
            }
            // Placed after the loop so that it follows the last piece, which _directionPrevius
            // describes.
            Finish();

        }
        /// <summary>
        /// Draws 0 to 99 and takes the remainder. GetRandom(2) gives 0 or 1 evenly; GetRandom(3)
        /// gives 0 in 34 of 100 draws and 1 or 2 in 33 each.
        /// </summary>
        private int GetRandom(int mod)
        {
            var i = UnityEngine.Random.Range(0, 100);
            return i % mod;
        }

        /// <summary>
        /// Fills the gap under a raised piece with a column of blocks, one per stepY of height,
        /// e.g. y = 2.742 gives 3 blocks; at ground level none are made. The height is a sum of
        /// stepY, so it is rounded to whole steps.
        /// </summary>
        private void CreateStepBlock()
        {         
            var h = _position.y / stepY;
            int i = (int)Math.Round(h);
            // The column starts just above the ground at y = 0.31 and stacks one block per stepY
            // upward.
            Vector3 p = new Vector3(_position.x, 0.31f, _position.z);
            for (int k = 0; k < i; k++)
            {
                Instantiate(StepBlockPrefab, p, Quaternion.identity);
                p.y = p.y + stepY;
            }
        }

        private void Forward(int i)
        {       
            // Each step method moves first and places second, so the new piece sits one step
            // beyond the previous one.
            _position.z = _position.z + stepZ;
            var go = Instantiate(ForwardPrefab, _position, Quaternion.identity);
            go.name = $"Forward_{i}";
            var bc = go.GetComponent<BlockController>();
            bc.Direction = _direction;
            _directionPrevius = _direction;
            CreateCoins(bc);
            CreateStepBlock();


            // Half the time, or whenever the run is already longer than FORWARD_MAX, the run ends
            // here and counting restarts.
            var r = GetRandom(2);
            if (r == 0 || countForward > FORWARD_MAX)
            {
                countForward = 0;
                r = GetRandom(3);
                switch (r)
                {
                    case 0:
                        _direction = Direction.ForwardToLeft;
                        break;
                    case 1:
                        _direction = Direction.ForwardToRight;
                        break;
                    case 2:
                        _direction = Direction.ForwardUp;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Barriers go only on straight pieces that are followed by another straight piece,
                // so a piece placed just before a turn or climb never carries one.
                CreateBox(i, bc);
                _direction = Direction.Forward;
                countForward++;
            }

        }
        /// <summary>
        /// Places a ramp at the current height and then raises _position.y by one step, so the next
        /// piece, always straight, sits on top of the ramp. The ramp gets no coins, barriers or
        /// step blocks, and it counts toward the straight-run limit.
        /// </summary>
        private void ForwardUp(int i)
        {
            _position.z = _position.z + stepZ;
            var go = Instantiate(UpPrefab, _position, Quaternion.identity);
            go.name = $"ForwardUp_{i}";
            var bc = go.GetComponent<BlockController>();
            bc.Direction = _direction;
            _directionPrevius = _direction;

            
            _direction = Direction.Forward;
            countForward++;
            _position.y = _position.y + stepY;
        }
        /// <summary>
        /// Works like ForwardUp but moves along -x with the ramp turned -90 degrees. It is reached
        /// only from ForwardToLeft, and the next piece keeps going left sideways.
        /// </summary>
        private void LeftUp(int i)
        {
            _position.x = _position.x - stepX;
            var go = Instantiate(UpPrefab, _position, Quaternion.identity);
            go.name = $"LeftUp_{i}";
            go.transform.Rotate(Vector3.up, -90);
            var bc = go.GetComponent<BlockController>();
            bc.Direction = _direction;
            _directionPrevius = _direction;

            _direction = Direction.LeftHorizontal;
            countForward++;
            _position.y = _position.y + stepY;
        }
        /// <summary>
        /// Mirror of LeftUp along +x; it is reached only from ForwardToRight.
        /// </summary>
        private void RightUp(int i)
        {
            _position.x = _position.x + stepX;
            var go = Instantiate(UpPrefab, _position, Quaternion.identity);
            go.name = $"RightUp_{i}";
            go.transform.Rotate(Vector3.up, 90);
            var bc = go.GetComponent<BlockController>();
            bc.Direction = _direction;
            _directionPrevius = _direction;

            _direction = Direction.RightHorizontal;
            countForward++;
            _position.y = _position.y + stepY;
        }

        /// <summary>
        /// Places a turn piece one step ahead on z, turned -90 degrees. After it the track runs
        /// along -x, and the next piece turns back forward, goes on sideways or climbs.
        /// </summary>
        private void ForwardToLeft(int i)
        {
            _position.z = _position.z + stepZ;
            var go = Instantiate(TurnPrefab, _position, Quaternion.identity);
            go.name = $"ForwardToLeft_{i}";
            go.transform.Rotate(Vector3.up, -90);
            var bc = go.GetComponent<BlockController>();
            bc.Direction = _direction;
            _directionPrevius = _direction;
            CreateCoins(bc);
            CreateStepBlock();
            var r = GetRandom(3);
            switch (r)
            {
                case 0:
                    _direction = Direction.LeftToForward;
                    break;
                case 1:
                    _direction = Direction.LeftHorizontal;
                    break;
                case 2:
                    _direction = Direction.LeftUp;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Mirror of ForwardToLeft: the turn piece is rotated 90 degrees and the track goes on
        /// along +x.
        /// </summary>
        private void ForwardToRight(int i)
        {
            _position.z = _position.z + stepZ;
            var go = Instantiate(TurnPrefab, _position, Quaternion.identity);
            go.name = $"ForwardToRight_{i}";
            var bc = go.GetComponent<BlockController>();
            bc.Direction = _direction;
            _directionPrevius = _direction;
            go.transform.Rotate(Vector3.up, 90);
            CreateCoins(bc);
            CreateStepBlock();
            var r = GetRandom(3);
            switch (r)
            {
                case 0:
                    _direction = Direction.RightToForward;
                    break;
                case 1:
                    _direction = Direction.RightHorizontal;
                    break;
                case 2:
                    _direction = Direction.RightUp;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Places the turn from a leftward run back to forward, one step along -x; after it the
        /// track runs along z again. Half the time the next piece is another ForwardToLeft turn,
        /// which gives a stair-step to the left; otherwise it is a straight piece.
        /// </summary>
        private void LeftToForward(int i)
        {
            _position.x = _position.x - stepX;
            var go = Instantiate(TurnPrefab, _position, Quaternion.identity);
            go.name = $"LeftToForward_{i}";
            var bc = go.GetComponent<BlockController>();
            bc.Direction = _direction;
            _directionPrevius = _direction;
            CreateCoins(bc);
            CreateStepBlock();
            int r = GetRandom(2);
            if (r == 1)
            {
                _direction = Direction.ForwardToLeft;
            }
            else
            {
                _direction = Direction.Forward;
            }
        }

        /// <summary>
        /// Mirror of LeftToForward along +x.
        /// </summary>
        private void RightToForward(int i)
        {
            _position.x = _position.x + stepX;
            var go = Instantiate(TurnPrefab, _position, Quaternion.identity);
            go.name = $"RightToForward_{i}";
            var bc = go.GetComponent<BlockController>();
            bc.Direction = _direction;
            _directionPrevius = _direction;
            CreateCoins(bc);
            CreateStepBlock();
            int r = GetRandom(2);

            if (r == 1)
            {
                _direction = Direction.ForwardToRight;
            }
            else
            {
                _direction = Direction.Forward;
            }
        }

        /// <summary>
        /// Places a straight piece one step along -x, turned -90 degrees. Here CreateBox sees
        /// _direction as LeftHorizontal, so the barrier's side offset goes along z.
        /// </summary>
        private void LeftHorizontal(int i)
        {
            _position.x = _position.x - stepX;
            var go = Instantiate(ForwardPrefab, _position, Quaternion.identity);
            go.name = $"LeftHorizontal_{i}";
            go.transform.Rotate(Vector3.up, -90);
            var bc = go.GetComponent<BlockController>();
            bc.Direction = _direction;
            _directionPrevius = _direction;
            CreateCoins(bc);
            CreateBox(i, bc);
            CreateStepBlock();
            // Even odds end the run early; countHorizontal restarts at 0 for the next sideways
            // run.
            var r = GetRandom(2);
            if (r == 1 || countHorizontal > HORIZONTAL_MAX)
            {
                _direction = Direction.LeftToForward;
                countHorizontal = 0;
                
            }
            else
            {
                _direction = Direction.LeftHorizontal;
                countHorizontal++;
            }
        }

        /// <summary>
        /// Mirror of LeftHorizontal along +x, sharing countHorizontal with it.
        /// </summary>
        private void RightHorizontal(int i)
        {
            _position.x = _position.x + stepX;
            var go = Instantiate(ForwardPrefab, _position, Quaternion.identity);
            go.name = $"RightHorizontal_{i}";
            go.transform.Rotate(Vector3.up, 90);
            var bc = go.GetComponent<BlockController>();
            bc.Direction = _direction;
            _directionPrevius = _direction;
            CreateCoins(bc);
            CreateBox(i, bc);
            CreateStepBlock();
            var r = GetRandom(2);
            if (r == 1 || countHorizontal > HORIZONTAL_MAX)
            {
                _direction = Direction.RightToForward;
                countHorizontal = 0;
            }
            else
            {
                _direction = Direction.RightHorizontal;
                countHorizontal++;


            }
        }

        /// <summary>
        /// Moves 7.4 units past the last piece along its direction of travel and turns the finish
        /// to face that way. For example, after a RightHorizontal piece at x = 8.1 the finish sits
        /// at x = 15.5, turned 90 degrees. After a climb, _position.y is already one step up, so
        /// the finish sits at the raised height.
        /// </summary>
        private void Finish()
        {
            var angle = 0.0f;
            switch (_directionPrevius)
            {
                case Direction.Forward:
                case Direction.LeftToForward:
                case Direction.RightToForward:
                case Direction.ForwardUp:
                    _position.z = _position.z + 7.4f;
                    angle = 0.0f;
                    break;
                case Direction.ForwardToLeft:
                case Direction.LeftHorizontal: 
                case Direction.LeftUp:
                    angle = -90;
                    _position.x = _position.x - 7.4f;
                    break;
                case Direction.ForwardToRight:
                case Direction.RightHorizontal: 
                case Direction.RightUp:
                    angle = 90;
                    _position.x = _position.x + 7.4f;
                    break;
                default:
                    break;
            }
            var go = Instantiate(FinishPrefab, _position, Quaternion.identity);
            var bc = go.GetComponent<BlockController>();
            bc.Direction = _directionPrevius;
            go.name = "Finish";
            go.transform.Rotate(Vector3.up, angle);
        }


        private void CreateCoins(BlockController blockController)
        {
            float start = 0.0f;
            GameObject coinPrefab = null;
            // r from 0 to 199 decides the coins: above 150 there are none, 76 to 150 gives gold
            // and 0 to 75 gives silver. The side offset is 0 for 101 to 150, 0.8 for 51 to 99, and
            // -0.8 for 0 to 50 and for 100; for example, r = 80 gives gold at +0.8.
            var r = UnityEngine.Random.Range(0, 200);

            if (r > 150)
            {
                return;
            }
            bool isGold = true;

            if (r > 75)
            {
                coinPrefab = GoldCoinPrefab;
            }
            else
            {
                coinPrefab = SilverCoinPrefab;
                isGold = false;
            }

            if (r > 100)
            {
                start = 0.0f;
            }
            else if (r > 50 && r < 100)
            {
                start = 0.8f;
            }
            else
            {
                start = -0.8f;
            }

            // Pieces running along z get a row along z, offset on x; all other pieces get a row
            // along x, offset on z. Both loops step by 1 from 1.2 before the centre, which places
            // three coins at -1.2, -0.2 and +0.8.
            if (_direction == Direction.Forward || _direction == Direction.RightToForward || _direction == Direction.LeftToForward)
            {
                Vector3 pos = new Vector3(_position.x + start, _position.y + 0.8f, _position.z);
                for (float i = _position.z - 1.2f; i < _position.z + 1.2f; i++)
                {
                    pos.z = i;
                    var coin = Instantiate(coinPrefab, pos, Quaternion.identity);
                    blockController.AddChild(coin);
                    // Only this branch adds to _points: three gold coins add 6 and three silver
                    // coins add 3.
                    if (isGold)
                    {
                        _points = _points + 2;
                    }
                    else
                    {
                        _points = _points + 1;
                    }
                }
            }
            else
            {
                Vector3 pos = new Vector3(_position.x, _position.y + 0.8f, _position.z + start);
                for (float i = _position.x - 1.2f; i < _position.x + 1.2f; i++)
                {
                    pos.x = i;
                    var coin = Instantiate(coinPrefab, pos, Quaternion.identity);
                    blockController.AddChild(coin);
                }
            }
        }



        /// <summary>
        /// Adds at most one barrier to a piece. Nothing is added on Easy difficulty, when the
        /// settings can't be read, or for pieces 0 to 9.
        /// </summary>
        private void CreateBox(int i, BlockController blockController)
        {
            try
            {
                if (GameManager.instance.Settings.Difficulty == Common.Difficulties.Easy)
                    return;
            }
            catch (Exception) { return; }

            if (i < 10)
                return;

            float start = 0.0f;

            var pos = 0;
            // Rerolls until the slot differs from the last call's slot, so two calls in a row
            // never pick the same slot; slots 3 and 4 place nothing.
            do
            {
                pos = GetRandom(5);
            } while (previusPos == pos);
            previusPos = pos;
            switch (pos)
            {
                case 0:
                    start = 0.0f;
                    break;
                case 1:
                    start = 1f;
                    break;
                case 2:
                    start = -1f;
                    break;
                case 3:
                case 4:
                    return;
            }

            // Picks one of the first four barrier prefabs; prefabs 1 and 3 sit 0.15 lower.
            int r = GetRandom(4);
            Vector3 p;
            // On a straight piece the offset is across x. On sideways pieces it is across z, and
            // the base height is 0.25 instead of 0.2.
            if (_direction == Direction.Forward)
            {
                p = new Vector3(_position.x + start, _position.y + 0.2f, _position.z);
            }
            else
            {
                p = new Vector3(_position.x, _position.y + 0.25f, _position.z + start);
            }

            if(r == 1 || r == 3)
            {
                p.y = p.y - 0.15f;
            }
            // The barrier keeps the prefab's own rotation and is attached through the piece's
            // BlockController.
            var box = Instantiate(BarriersPrefab[r], p, BarriersPrefab[r].transform.rotation);
            blockController.AddChild(box);
        }
        #endregion
    }
}
