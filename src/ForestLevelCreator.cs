/*
 * Forest scenery for the straight track: trees of random size along both sides of the road and a
 * barrier every 7.5 units from z = 10 up to maxZ. The barriers use BarriersPrefabs entries 0 to 4,
 * so that list needs at least five.
 */
using Assets.Scripts;
using Assets.Scripts.World;
using UnityEngine;

public class ForestLevelCreator : BaseWorldCreator
{
    protected override void CreateLandscape()
    {
        CreadTrees();
        CreateBorders();
    }

    private void CreadTrees()
    {
        float startLeft = -4.0f;
        float stopLeft = -2.0f;

        float startRight = 2.0f;
        float stopRight = 4.0f;

        // Every 2 units, one tree goes 2 to 4 units left and one goes 2 to 4 units right, each
        // shifted by up to 0.5 along z.
        for (int z = 2; z < maxZ; z = z + 2)
        { 
            CreateTree(new Vector3(Random.Range(startLeft, stopLeft), 0.0f, Random.Range(z - 0.5f, z + 0.5f)));
            CreateTree(new Vector3(Random.Range(startRight, stopRight), 0.0f, Random.Range(z - 0.5f, z + 0.5f)));
        }
    }

    private void CreateTree(Vector3 position)
    {
        // As in the desert, any prefab in LandPrefabs can be picked.
        int index = Random.Range(0, LandPrefabs.Count);
        // One uniform scale between 0.3 and 0.5, so trees vary in size but keep their proportions.
        float scale = Random.Range(0.3f, 0.5f);
        var tree = Instantiate(LandPrefabs[index], position, Quaternion.identity);
        tree.transform.localScale = new Vector3(scale, scale, scale);
        tree.AddComponent<RoadBlockController>();
    }

    private void CreateBorders()
    {
        int previus = 0;
        for (float z = 10; z < maxZ; z = z + 7.5f)
        {
            // Range(1, 7) yields 1 to 6, and a repeated value is bumped by one. So the right high
            // barrier (7) appears only when a 6 repeats; for example, 6 then 6 gives a left high
            // barrier and then a right one.
            int r = Random.Range(1, 7);
            if(previus != 0 && r == previus)
            {
                r++;
                
            }

            previus = r;
            
            if (r == 1)
            {
                CreateRightSmallBarrier(z);
            }
            else if (r == 2)
            {
                CreateLeftSmallBarrier(z);
            }
            else if (r == 3)
            {
                CreateSmallFullBarrier(z);
            }
            else if (r == 4)
            {
                CreateBrokenTreeBarrier(z);
            }
            else if (r == 5)
            {
                CreateLeftRigthMoveBarrier(z);
            }
            else if (r == 6)
            {
                CreateLeftHightBarrier(z);
            }
            else if (r == 7)
            {
                CreateRightHightBarrier(z);
            }
            else
            {
                
            }
        }
    }

    /// <summary>
    /// Both high barriers share prefab 3, at x = 0 and x = 1; the small side barriers share prefab
    /// 1, at x = -0.5 and x = 0.5.
    /// </summary>
    private void CreateLeftHightBarrier(float z)
    {
        Instantiate(BarriersPrefabs[3], new Vector3(0, 0, z), BarriersPrefabs[3].transform.rotation);
    }

    private void CreateRightHightBarrier(float z)
    {
        Instantiate(BarriersPrefabs[3], new Vector3(1, 0, z), BarriersPrefabs[3].transform.rotation);
    }

    private void CreateLeftSmallBarrier(float z)
    {
        Instantiate(BarriersPrefabs[1], new Vector3(-0.5f, 0, z), BarriersPrefabs[1].transform.rotation);
    }

    private void CreateRightSmallBarrier(float z)
    {
        Instantiate(BarriersPrefabs[1], new Vector3(0.5f, 0, z), BarriersPrefabs[1].transform.rotation);
    }

    private void CreateSmallFullBarrier(float z)
    {
        Instantiate(BarriersPrefabs[0], new Vector3(0, 0, z), BarriersPrefabs[0].transform.rotation);
    }

    private void CreateBrokenTreeBarrier(float z)
    {
        Instantiate(BarriersPrefabs[2], new Vector3(0.2f, 0.02f, z), BarriersPrefabs[2].transform.rotation);
    }

    private void CreateLeftRigthMoveBarrier(float z)
    {
        // The only barrier here placed with no rotation; its scale is copied from the prefab.
        var go = Instantiate(BarriersPrefabs[4], new Vector3(0.0f, 0.2f, z), Quaternion.identity);
        go.transform.localScale = BarriersPrefabs[4].transform.localScale;
        
    }
   
}
