/*
 * A Unity component that fills a level with road tiles, coins, obstacles and LiveItemPrefab
 * pickups along the z axis when the scene starts. Start derives the track end zMax from the
 * current level and moves the Finish-tagged object just past it; each creation method then uses
 * zMax as its upper z bound. Prefabs come from fields set in the inspector. Obstacle and
 * decoration choices index the prefab lists by fixed positions or random ranges, so list order and
 * length matter.
 */
using Assets.Scripts;
using Assets.Scripts.Common;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WorldCreator : MonoBehaviour
{
    private GameObject _finishGameObject;

    public GameObject RoadPrefab;
    public GameObject SilverCoinPrefab;
    public GameObject GoldCoinPrefab;
    public GameObject LiveItemPrefab;

    public List<GameObject> BarriersPrefabs;
    public List<GameObject> LandPrefabs;
    public List<GameObject> TreePrefabs;
    public List<GameObject> CactusesPrefabs;
    public List<GameObject> RocksPrefabs;
    public List<GameObject> RoadBlockPrefabs;

    /// <summary>
    /// End of the generated track in world z; set in Start and read by every creation method.
    /// </summary>
    private float zMax;

    void Start()
    {
        // Example: level 3 gives 100 + 30 = 130, and the finish goes to z 132.
        zMax = 100 + 10 * GameManager.instance.Score.Level;
        // Needs a Finish-tagged object in the scene; with none, FirstOrDefault returns null and
        // the next line throws NullReferenceException.
        _finishGameObject = GameObject.FindGameObjectsWithTag(ItemTags.Finish).FirstOrDefault();
        _finishGameObject.transform.position = new Vector3(0, 0, zMax + 2);

        // Each creator reads zMax, so these calls must follow its assignment.
        CreadRoad();
        CreateCoins();
        CreateBorders();
        CreateLiveItems();
    }

    private void CreadRoad()
    {
        // One tile every 2 units from z 2 to below zMax, raised 0.02 above y 0; zMax 130 yields 64
        // tiles.
        for (int i = 2; i < zMax; i = i + 2)
        {
            Instantiate(RoadPrefab,
                new Vector3(0, 0.02f, i),
                RoadPrefab.transform.rotation);
        }
    }

    private void CreateLiveItems()
    {
        for (int i = 0; i < 3; i++)
        {
            // A float Range, so each of the three pickups may land anywhere between 10 and zMax,
            // independently of the others.
            float z = UnityEngine.Random.Range(10f, zMax);
            CreateLiveItem(z);
        }
    }

    private void CreateBorders()
    {
        // Holds the previous category; 0 marks that none has been drawn yet, since draws start at
        // 1.
        int prewRand = 0;
        // One obstacle row every 7.5 units from z 10; zMax 130 gives 16 rows, the last at 122.5.
        for (float f = 10; f < zMax; f = f + 7.5f)
        {
            // An integer Range excludes its maximum, so this draws 1 to 7.
            int rand = UnityEngine.Random.Range(1, 8);
            if (prewRand != 0)
            {
                if (rand == prewRand)
                {
                    // A repeat is raised by one, so consecutive rows never share a category; only
                    // a repeated 7 becomes 8, the left-right moving rock.
                    rand++;
                }
            }
            prewRand = rand;

            if (rand == 1)
            {
                // Values 0 to 4, half of the 0 to 9 range, pick the first variant; the same split
                // is used for categories 2, 3 and 7.
                int barrier = UnityEngine.Random.Range(0, 10);
                if (barrier < 5)
                {
                    CreateFullBlock(f);
                }
                else
                {
                    CreateFullSmall(f);
                }
            }
            else
        if (rand == 2)
            {
                int barrier = UnityEngine.Random.Range(0, 10);
                if (barrier < 5)
                {
                    CreateLeftSmall(f);
                }
                else
                {
                    CreateSmallLeftBlock(f);
                }
            }
            else
        if (rand == 3)
            {
                int barrier = UnityEngine.Random.Range(0, 10);
                if (barrier < 5)
                {
                    CreateSmallRightBlock(f);
                }
                else
                {
                    CreateRightSmall(f);
                }
            }
            else
            {
                if (rand == 4)
                {
                    CreateWater(f);
                }
                if (rand == 5)
                {
                    CreateHeightBarrier(f);
                }
                if (rand == 6)
                {
                    CreateUpDownMoveRockBarrier(f);
                }
                if (rand == 7)
                {
                    int barrier = UnityEngine.Random.Range(0, 10);
                    if (barrier < 5)
                    {
                        CreateHeight2Barrier(f);
                    }
                    else
                    {
                        CreateBrokenTreeBarrier(f);
                    }
                }
                else
        if (rand == 8)
                {
                    CreateLeftRigthMoveRockBarrier(f);
                }
            }
        }
    }

    /// <summary>
    /// The barrier helpers index RoadBlockPrefabs at fixed positions up to 11, so the list needs at
    /// least 12 entries in that order or the indexer throws ArgumentOutOfRangeException. This one
    /// widens block 1 to 1.8 on x, centred at x 0.
    /// </summary>
    private void CreateFullBlock(float z)
    {
        GameObject g = Instantiate(RoadBlockPrefabs[1],
           new Vector3(0.0f, 0.0f, z),
           RoadBlockPrefabs[1].transform.rotation);
        g.transform.localScale = new Vector3(1.8f, 1, 1);
    }

    /// <summary>
    /// Block 0 narrowed to 0.8 on x and placed at x -0.5; CreateSmallRightBlock places the same
    /// block at x 0.5.
    /// </summary>
    private void CreateSmallLeftBlock(float z)
    {
        GameObject g = Instantiate(RoadBlockPrefabs[0],
          new Vector3(-0.5f, 0, z),
          RoadBlockPrefabs[0].transform.rotation);
        g.transform.localScale = new Vector3(0.8f, 1, 1);
    }

    private void CreateSmallRightBlock(float z)
    {
        GameObject g = Instantiate(RoadBlockPrefabs[0],
            new Vector3(0.5f, 0, z),
            RoadBlockPrefabs[0].transform.rotation);
        g.transform.localScale = new Vector3(0.8f, 1, 1);
    }

    /// <summary>
    /// Keeps the prefab's own scale; only position and rotation are set.
    /// </summary>
    private void CreateFullSmall(float z)
    {
        Instantiate(RoadBlockPrefabs[2],
         new Vector3(0.7f, 0, z),
         RoadBlockPrefabs[2].transform.rotation);
    }

    /// <summary>
    /// Same prefab 3 as CreateRightSmall, placed at x -0.2 instead of 0.7.
    /// </summary>
    private void CreateLeftSmall(float z)
    {
        Instantiate(RoadBlockPrefabs[3],
         new Vector3(-0.2f, 0, z),
         RoadBlockPrefabs[3].transform.rotation);
    }

    private void CreateRightSmall(float z)
    {
        Instantiate(RoadBlockPrefabs[3],
         new Vector3(0.7f, 0f, z),
         RoadBlockPrefabs[3].transform.rotation);
    }

    private void CreateWater(float z)
    {
        GameObject g = Instantiate(RoadBlockPrefabs[6],
         new Vector3(0, 0.03f, z),
         RoadBlockPrefabs[6].transform.rotation);
        g.transform.localScale = RoadBlockPrefabs[6].transform.localScale;
    }

    private void CreateHeightBarrier(float z)
    {
        GameObject g = Instantiate(RoadBlockPrefabs[7],
         new Vector3(-0.3f, 0.90f, z),
         RoadBlockPrefabs[7].transform.rotation);
        g.transform.localScale = RoadBlockPrefabs[7].transform.localScale;
    }

    /// <summary>
    /// The two moving-rock helpers use Quaternion.identity instead of the prefab's rotation.
    /// </summary>
    private void CreateUpDownMoveRockBarrier(float z)
    {
        Instantiate(RoadBlockPrefabs[8],
         new Vector3(0, -0.60f, z),
         Quaternion.identity);
    }

    private void CreateHeight2Barrier(float z)
    {
        GameObject g = Instantiate(RoadBlockPrefabs[9],
         new Vector3(0.4f, 0.44f, z),
         RoadBlockPrefabs[9].transform.rotation);
        g.transform.localScale = RoadBlockPrefabs[9].transform.localScale;

    }

    private void CreateLeftRigthMoveRockBarrier(float z)
    {
        Instantiate(RoadBlockPrefabs[10],
          new Vector3(-0.6f, 0f, z),
          Quaternion.identity);
    }

    private void CreateBrokenTreeBarrier(float z)
    {
        Instantiate(RoadBlockPrefabs[11],
            new Vector3(0.2f, 0.02f, z),
            RoadBlockPrefabs[11].transform.rotation);
    }

    /// <summary>
    /// Places one rock on each side per 2-unit step, with x in -7 to -3.5 or 3.5 to 7 and z shifted
    /// by up to 0.5 either way.
    /// </summary>
    private void CreateRocks()
    {
        float xLeft = -7f;
        float xLeftEnd = -3.5f;
        float xRight = 3.5f;
        float xRightEnd = 7f;
        for (int i = 2; i < zMax; i = i + 2)
        {
            float zStart = i - 0.5f;
            float zEnd = i + 0.5f;
            CreateRock(new Vector3
                 (UnityEngine.Random.Range(xLeft, xLeftEnd), 0, UnityEngine.Random.Range(zStart, zEnd)));
            CreateRock(new Vector3(UnityEngine.Random.Range(xRight, xRightEnd), 0, UnityEngine.Random.Range(zStart, zEnd)));
        }
    }

    private void CreateRock(Vector3 position)
    {
        // Index 0 to 14, so RocksPrefabs needs at least 15 entries; the scale is uniform, from 1
        // to 1.2.
        int random = UnityEngine.Random.Range(0, 15);
        float scale = UnityEngine.Random.Range(1f, 1.2f);
        GameObject rock = Instantiate(RocksPrefabs[random],
            position,
            Quaternion.identity);
        rock.transform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// Same layout as CreateRocks but closer to the road, with x from 2 to 4 on each side.
    /// </summary>
    private void CreadTrees()
    {
        float xLeft = -4f;
        float xLeftEnd = -2f;
        float xRight = 2f;
        float xRightEnd = 4f;
        for (int i = 2; i < zMax; i = i + 2)
        {
            float zStart = i - 0.5f;
            float zEnd = i + 0.5f;
            CreateTree(new Vector3
                 (UnityEngine.Random.Range(xLeft, xLeftEnd), 0, UnityEngine.Random.Range(zStart, zEnd)));
            CreateTree(new Vector3(UnityEngine.Random.Range(xRight, xRightEnd), 0, UnityEngine.Random.Range(zStart, zEnd)));
        }
    }

    private void CreateTree(Vector3 position)
    {
        // TreePrefabs needs at least 15 entries; trees are shrunk uniformly to 0.3 to 0.5.
        int random = UnityEngine.Random.Range(0, 15);
        float scale = UnityEngine.Random.Range(0.3f, 0.5f);
        GameObject tree = Instantiate(TreePrefabs[random],
            position,
            Quaternion.identity);
        tree.transform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// One coin every 2 units at z 1.5, 3.5 and so on, at height 0.7. The first 12 coins are gold
    /// at x 0; after that the lane switches every 11 coins, alternating silver at x -0.7 and gold
    /// at x 0.7. The check runs before the increment, so it first fires when counter reaches 11, on
    /// coin 12.
    /// </summary>
    private void CreateCoins()
    {
        float moveVariable = 0.7f;
        float initMove = 0f;
        int counter = 0;
        GameObject currentCoinPrefab = GoldCoinPrefab;
        for (int i = 1; i < zMax; i = i + 2)
        {
            Instantiate(currentCoinPrefab,
               new Vector3(initMove, moveVariable, i + 0.5f),
               currentCoinPrefab.transform.rotation);
            if (counter > 10)
            {
                // An exact comparison works because initMove is only ever assigned 0 or
                // ±moveVariable; the starting 0 takes the else branch, so the first switch goes to
                // silver on the left.
                if (initMove == -moveVariable)
                {
                    initMove = moveVariable;
                    currentCoinPrefab = GoldCoinPrefab;
                }
                else
                {
                    initMove = -moveVariable;
                    currentCoinPrefab = SilverCoinPrefab;
                }
                counter = 0;
            }
            counter++;
        }
    }

    /// <summary>
    /// Centred on the road at height 0.5.
    /// </summary>
    private void CreateLiveItem(float z)
    {
        Instantiate(LiveItemPrefab,
            new Vector3(0, 0.5f, z),
            LiveItemPrefab.transform.rotation);
    }

    /// <summary>
    /// Same layout as CreadTrees, drawing from CactusesPrefabs.
    /// </summary>
    private void CreateCactuses()
    {
        float xLeft = -4.0f;
        float xLeftEnd = -2f;
        float xRight = 2f;
        float xRightEnd = 4f;
        for (int i = 2; i < zMax; i = i + 2)
        {
            float zStart = i - 0.5f;
            float zEnd = i + 0.5f;
            CreateCactus(new Vector3
                 (UnityEngine.Random.Range(xLeft, xLeftEnd), 0, UnityEngine.Random.Range(zStart, zEnd)));
            CreateCactus(new Vector3(UnityEngine.Random.Range(xRight, xRightEnd), 0, UnityEngine.Random.Range(zStart, zEnd)));
        }
    }

    private void CreateCactus(Vector3 position)
    {
        // Index 0 to 16, so CactusesPrefabs needs at least 17 entries; the scale stays at 1.
        int random = UnityEngine.Random.Range(0, 17);
        float scale = 1.0f;
        GameObject cactus = Instantiate(CactusesPrefabs[random],
            position,
            Quaternion.identity);
        cactus.transform.localScale = new Vector3(scale, scale, scale);
    }
}
