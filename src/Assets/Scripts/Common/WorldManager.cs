/*
 * Builds a level as a chain of road tiles placed ahead of the player and returned to a pool behind
 * it. Start picks the level's materials, skybox and coin prefab by taking the level modulo each
 * list's length, asks WayCreator for a list of directions whose length grows with the level, and
 * places the first TilesOnScreen tiles. For each tile, its direction first moves _lastPosition and
 * then picks a prefab index, so TilesPrefabs must be ordered to match GetPrefabIndex. Once the
 * player has moved, Update keeps at most one create and one delete coroutine pending through the
 * _createTile and _deleteTile flags, and deletes take the oldest tile. CreatePlayer runs in Awake
 * so _playerController exists before the first Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Common;
using Assets.Scripts.Player;
using Assets.Scripts.World;
using UnityEngine;

namespace Assets.Scripts.Common
{
    public class WorldManager : MonoBehaviour
    {
        /// <summary>
        /// Number of tiles built in Start before streaming begins; DeleteTile also removes nothing
        /// while fewer tiles than this exist.
        /// </summary>
        [SerializeField]
        public int TilesOnScreen = 4;
        /// <summary>
        /// Step by which _lastPosition advances per tile; DeleteTile also treats a tile as spanning
        /// half this either side in x and this length forward in z from its position.
        /// </summary>
        [SerializeField]
        public float TileLenght = 8;
        [SerializeField]
        public float SafeZone = 3;
        /// <summary>
        /// Indexed by the settings' player type, with entry 0 as the fallback, so the list needs at
        /// least one prefab.
        /// </summary>
        public List<GameObject> PlayerPrefabs;
        [SerializeField]
        public List<GameObject> TilesPrefabs;
        /// <summary>
        /// Chosen by level modulo count; short tiles get a copy of the chosen material with a
        /// different texture scale.
        /// </summary>
        public List<Material> Materials;
        public List<Material> SkyBoxMaterials;
        public List<GameObject> CoinsPrefabs;
        public GameObject LivePrefab;
        private PrefabPool _prefabPool;
        private List<GameObject> _tiles;
        private Transform _playerTransform;
        
        /// <summary>
        /// Sideways shift in units for short tiles that move a lane left or right.
        /// </summary>
        private const float ROW_LENGHT = 2.5f;
        private float spawnZ = 0;
        /// <summary>
        /// True while no create coroutine is pending; Update clears it and the coroutine sets it
        /// again when done.
        /// </summary>
        private bool _createTile = true;
        private bool _deleteTile = true;
        private List<Direction> _roadDirections;
        /// <summary>
        /// Index of the next direction to build, which equals the number of tiles created so far.
        /// </summary>
        private int _currentRoadIndex = 0;
        private  PlayerController _playerController;
        /// <summary>
        /// Position of the most recent tile; GetPrefabIndex moves it before each new tile is placed
        /// there.
        /// </summary>
        private Vector3 _lastPosition;
        /// <summary>
        /// Delay in seconds before a deferred delete; zero until Start sets it to 3.
        /// </summary>
        private float _deleteTime = 0;
        private float _createTime = 0;
        private GameObject _currentCoinPrefab;

        private int _materialIndex;
        /// <summary>
        /// Per-level copy of the tile material with texture scale (0.8, 2); setting the scale on
        /// the copy leaves the material in Materials unchanged.
        /// </summary>
        private Material _smallMaterial;

        private void Awake()
        {
            // Awake runs before Start and Update, so the player and its controller exist when
            // Update first reads IsMoved.
            CreatePlayer();
        }

        private void Start()
        {
            // Level cycles through the materials: with 3 materials, level 4 uses index 1.
            _materialIndex = GameManager.instance.Score.Level % Materials.Count;
            _smallMaterial = new Material(Materials[_materialIndex]);
            _smallMaterial.mainTextureScale=new Vector2(0.8f,2f);
            RenderSettings.skybox = SkyBoxMaterials[GameManager.instance.Score.Level % SkyBoxMaterials.Count];
            _tiles = new List<GameObject>();
            // The tiles add their coins to the level maximum, which starts from nothing.
            GameManager.instance.Score.CurrentLevelMaxPoint = 0;
            _prefabPool = new PrefabPool();
            _currentCoinPrefab = CoinsPrefabs[GameManager.instance.Score.Level % CoinsPrefabs.Count];
            // Road length is 50 directions, plus 5 above level 10, 10 more above 20 and 5 more
            // above 30; level 25 gives 65 and level 31 gives 70.
            int length = 50;
            if (GameManager.instance.Score.Level > 10)
            {
                length += 5;
            }
            if (GameManager.instance.Score.Level > 20)
            {
                length += 10;
            }
            if (GameManager.instance.Score.Level > 30)
            {
                length += 5;
            }

            _roadDirections = new WayCreator().Generate(length);
            // The first tile goes where GetPrefabIndex moves this start point, so a first Forward
            // tile with TileLenght 8 lands at (0,0,3).
            _lastPosition = new Vector3(0,0,-5);
            for (int i = 0; i < TilesOnScreen; i++)
            {
                CreateTile();
            }
            // Set after the initial tiles so those are built at once; later tiles wait these many
            // seconds.
            _deleteTime = 3;
            _createTime = 2;
        }

        private void Update()
        {
            // Nothing streams until the player has moved; each flag keeps a single coroutine in
            // flight.
            if (_createTile && _playerController.IsMoved)
            {
                _createTile = false;
                StartCoroutine(CreateTileFunc());
            }
            if (_deleteTile && _playerController.IsMoved)
            {
                _deleteTile = false;
                // If the road index is at the last direction when this runs, no delete starts and
                // _deleteTile stays false, so deletions stop from then on.
                if (_currentRoadIndex != _roadDirections.Count - 1)
                {
                    StartCoroutine(DeleteTileFunc());
                }
            }
        }

        /// <summary>
        /// Builds the tile for the next direction at the position GetPrefabIndex has just moved to,
        /// or does nothing once every direction is used.
        /// </summary>
        private void CreateTile()
        {
            // Makes calls from the create coroutine after the road ends do nothing.
            if (_currentRoadIndex >= _roadDirections.Count)
            {
                return;
            }
            var direction = _roadDirections[_currentRoadIndex];
            int tilePrefabIndex = GetPrefabIndex(direction);
            // The pool gets the prefab, the target position and the prefab's name; the tile is
            // activated only after its material is set.
            GameObject newTile = _prefabPool.Add(TilesPrefabs[tilePrefabIndex], _lastPosition,0, TilesPrefabs[tilePrefabIndex].name,false);
            // The nine short kinds take the rescaled material; every other kind uses the level
            // material directly.
            if (direction == Direction.ShortForwardCenter
                || direction == Direction.ShortForwardLeft
                || direction == Direction.ShortForwardRight
                || direction == Direction.ShortLeftHorizontalCenter
                || direction == Direction.ShortLeftHorizontalLeft
                || direction == Direction.ShortLeftHorizontalRight
                || direction == Direction.ShortRightHorizontalCenter
                || direction == Direction.ShortRightHorizontalLeft
                || direction == Direction.ShortRightHorizontalRight)
            {
                newTile.GetComponent<Renderer>().sharedMaterial=_smallMaterial;
            }
            else
            {
                newTile.GetComponent<Renderer>().sharedMaterial=Materials[_materialIndex];
            }
            
            
            newTile.SetActive(true);
            newTile.transform.parent = gameObject.transform;
            _tiles.Add(newTile);
            spawnZ += TileLenght;
            // Tiles without a BlockController get no items; the y of _lastPosition is passed
            // along, which is above zero after any Up tile.
            var block = newTile.GetComponent<BlockController>();
            if (block != null)
            {
                block.CreateItems(_currentCoinPrefab, LivePrefab, _lastPosition.y);
            }
            // Advanced only after the tile exists, which keeps the index equal to the number of
            // built tiles.
            _currentRoadIndex++;
        }

        /// <summary>
        /// Removes the oldest tile unless too few tiles exist or the player is standing on it; a
        /// skipped delete is tried again by the next coroutine.
        /// </summary>
        private void DeleteTile()
        {
            if (_tiles.Count < TilesOnScreen)
            {
                return;
            }
            var deleteObject = _tiles[0];
            var tileTransform = deleteObject.transform;
            // The player is on the tile when x is within half a tile of its x and z is within one
            // tile length ahead of its z: for a tile at (0,0,8) with length 8, a player at
            // (1,0,12) is on it and one at (5,0,12) is not.
            if (tileTransform.position.x - TileLenght/2 <= _playerTransform.position.x
                && tileTransform.position.x + TileLenght/2 >= _playerTransform.position.x
                && tileTransform.position.z + TileLenght >= _playerTransform.position.z
                && tileTransform.position.z <= _playerTransform.position.z)
            {
                return;
            }
            // Items on the tile are cleared before the tile goes back to the pool.
            var block = deleteObject.GetComponent<BlockController>();
            if (block != null)
            {
                block.DestroyChilds();
            }
            _prefabPool.Remove(deleteObject);
            // Removing index 0 keeps _tiles ordered oldest first.
            _tiles.RemoveAt(0);
        }

        /// <summary>
        /// Has a side effect: the first switch moves _lastPosition to where the new tile goes and
        /// the second picks the TilesPrefabs index; a direction not listed leaves the position
        /// alone and returns 0.
        /// </summary>
        private int GetPrefabIndex(Direction direction)
        {
            switch (direction)
            {
                case Direction.ShortForwardLeft:
                    // Short forward tiles advance one tile length and shift a lane:
                    // ShortForwardLeft from (0,0,3) goes to (-2.5,0,11).
                    _lastPosition += Vector3.forward*TileLenght + Vector3.left*ROW_LENGHT;
                    break;
                case Direction.ShortForwardRight:
                    _lastPosition += Vector3.forward*TileLenght + Vector3.right*ROW_LENGHT;
                    break;
                case Direction.ShortForwardCenter:
                    _lastPosition += Vector3.forward*TileLenght;
                    break;
                case Direction.Forward:
                    _lastPosition += Vector3.forward*TileLenght;
                    break;
                case Direction.ForwardToLeft:
                    _lastPosition += Vector3.forward * TileLenght;
                    break;
                case Direction.ForwardToRight:
                    _lastPosition += Vector3.forward * TileLenght;
                    break;
                case Direction.LeftHorizontal:
                    _lastPosition += Vector3.left * TileLenght;
                    break;
                case Direction.RightHorizontal:
                    _lastPosition += Vector3.right * TileLenght;
                    break;
                case Direction.LeftToForward:
                    _lastPosition += Vector3.left * TileLenght;
                    break;
                case Direction.RightToForward:
                    _lastPosition += Vector3.right * TileLenght;
                    break;
                case Direction.Finish:
                    _lastPosition += Vector3.forward * TileLenght;
                    break;
                case Direction.ForwardUp:
                    // Up tiles rise by 0.2 of a tile and advance 1.8 tile lengths: with length 8
                    // that is 1.6 up and 14.4 ahead.
                    _lastPosition += Vector3.up* TileLenght*0.2f + Vector3.forward * TileLenght+ Vector3.forward*TileLenght*0.8f;
                    break;
                case Direction.LeftHorizontalUp:
                    _lastPosition += Vector3.left * TileLenght + Vector3.up * TileLenght * 0.2f + Vector3.left * TileLenght * 0.8f;
                    break;
                case Direction.RightHorizontalUp:
                    _lastPosition += Vector3.right * TileLenght + Vector3.up * TileLenght * 0.2f + Vector3.right * TileLenght * 0.8f;
                    break;
                case Direction.ShortLeftHorizontalLeft:
                    // Short horizontal tiles run along x, so their lane shift is along z: on a
                    // left run the Left variant steps back and the Right variant forward, and on a
                    // right run it is the reverse.
                    _lastPosition += Vector3.left * TileLenght + Vector3.back*ROW_LENGHT;
                    break;
                case Direction.ShortLeftHorizontalRight:
                    _lastPosition += Vector3.left * TileLenght + Vector3.forward*ROW_LENGHT;
                    break;
                case Direction.ShortLeftHorizontalCenter:
                    _lastPosition += Vector3.left * TileLenght;
                    break;
                case Direction.ShortRightHorizontalLeft:
                    _lastPosition += Vector3.right * TileLenght + Vector3.forward*ROW_LENGHT;
                    break;
                case Direction.ShortRightHorizontalRight:
                    _lastPosition += Vector3.right * TileLenght + Vector3.back * ROW_LENGHT;
                    break;
                case Direction.ShortRightHorizontalCenter:
                    _lastPosition += Vector3.right * TileLenght;
                    break;
            }
            // The returned numbers are positions in TilesPrefabs, so this list and that one must
            // be reordered together.
            switch (direction)
            {
                case Direction.Forward:
                    return 0;
                case Direction.ForwardToLeft:
                    return 1;
                case Direction.ForwardToRight:
                    return 2;
                case Direction.LeftHorizontal:
                    return 3;
                case Direction.RightHorizontal:
                    return 4;
                case Direction.LeftToForward:
                    return 5;
                case Direction.RightToForward:
                    return 6;
                case Direction.Finish:
                    return 7;
                case Direction.ShortForwardLeft:
                    return 8;
                case Direction.ShortForwardRight:
                    return 9;
                case Direction.ShortForwardCenter:
                    return 10;
                case Direction.ShortRightHorizontalLeft:
                    return 11;
                case Direction.ShortRightHorizontalRight:
                    return 12;
                case Direction.ShortRightHorizontalCenter:
                    return 13;
                case Direction.ShortLeftHorizontalLeft:
                    return 14;
                case Direction.ShortLeftHorizontalRight:
                    return 15;
                case Direction.ShortLeftHorizontalCenter:
                    return 16;
                case Direction.LeftHorizontalUp:
                    return 17;
                case Direction.RightHorizontalUp:
                    return 18;
                case Direction.ForwardUp:
                    return 19;
                
            }
            return 0;
        }

        /// <summary>
        /// The player type from settings picks the prefab, placed at the origin with the prefab's
        /// own rotation.
        /// </summary>
        private  void CreatePlayer()
        {
            GameObject player;
            try
            {
                var playerIndex=(int)GameManager.instance.Settings.PlayerType;
                player = Instantiate(PlayerPrefabs[playerIndex], new Vector3(0, 0, 0),PlayerPrefabs[playerIndex].transform.rotation);
            }
            catch (Exception)
            {
                // Any exception, such as a type value past the end of the list, falls back to the
                // first prefab.
                player = Instantiate(PlayerPrefabs[0], new Vector3(0, 0, 0),PlayerPrefabs[0].transform.rotation);
            }
            // The transform feeds DeleteTile's standing check and the controller's IsMoved gates
            // Update.
            _playerTransform = player.GetComponent<Transform>();
            _playerController = player.GetComponent<PlayerController>();
        }

        /// <summary>
        /// Waits _createTime, builds one tile, then sets the flag so Update can start the next;
        /// past the road's end CreateTile returns at once.
        /// </summary>
        private IEnumerator CreateTileFunc()
        {
            if (_currentRoadIndex == _roadDirections.Count)
            {
                yield return new WaitForSeconds(0);
            }
            yield return new WaitForSeconds(_createTime);
            CreateTile();
            _createTile = true;
        }

        /// <summary>
        /// Waits _deleteTime, tries one delete, then lets Update start the next.
        /// </summary>
        private IEnumerator DeleteTileFunc()
        {
            yield return new WaitForSeconds(_deleteTime);
            DeleteTile();
            _deleteTile = true;
        }
        
    }
}
