/*
 * Desert scenery for the straight track: a jittered row of cactuses along each side of the road
 * and a barrier every 7.5 units from z = 10 up to maxZ.
 */
using Assets.Scripts;
using Assets.Scripts.World;
using UnityEngine;

public class DesertLevelCreator : BaseWorldCreator
{

    protected override void CreateLandscape()
    {
        CreateCactuses();
        CreateBorders();
    }


    private void CreateCactuses()
    {
        float start = 2.0f;
        float stop = 5.0f;

        // Every 1.5 units, one cactus goes 2 to 5 units left and one goes 2 to 5 units right, each
        // shifted by up to 0.5 along z.
        for (float z = 2; z < maxZ; z = z + 1.5f)
        {
            CreateCactus(new Vector3(Random.Range(start, stop) * -1, 0.0f, Random.Range(z - 0.5f, z + 0.5f)));
            CreateCactus(new Vector3(Random.Range(start, stop), 0.0f, Random.Range(z - 0.5f, z + 0.5f)));
        }
    }
    private void CreateCactus(Vector3 position)
    {
        // The upper bound is exclusive for ints, so every LandPrefabs entry can be chosen.
        int index = Random.Range(0, LandPrefabs.Count);
        float scale = 1.0f;
        var cactus = Instantiate(LandPrefabs[index], position, Quaternion.identity);
        cactus.transform.localScale = new Vector3(scale, scale, scale);
        cactus.AddComponent<RoadBlockController>();
    }

    private void CreateBorders()
    {
        int previus = 0;
        for (float z = 10; z < maxZ; z = z + 7.5f)
        {
            // Range(1, 4) yields 1 to 3, and a repeat of the previous value is bumped by one. So 1
            // then 1 becomes 2, and the arc barrier (4) appears only when a 3 repeats; after a 4
            // no bump can follow.
            int r = Random.Range(1, 4);
            if(previus != 0 && r == previus)
            {
                r++;
                
            }

            previus = r;
            
            if (r == 1)
            {
                CreateRightHeightBarrier(z);
            }
            else if (r == 2)
            {
                CreateLeftHeightBarrier(z);
            }
            else if (r == 3)
            {
                CreateSmallFullBarrier(z);
            }
            else if (r == 4)
            {
                CreateArcBarrier(z);
            }
            else
            {
                
            }
        }
    }

    private void CreateRightHeightBarrier(float z)
    {
        // Both height barriers use prefab 0: the right one at x = 0 and the left one at x = -1.
        Instantiate(BarriersPrefabs[0], new Vector3(0, 0, z), BarriersPrefabs[0].transform.rotation);
    }
    private void CreateLeftHeightBarrier(float z)
    {
        Instantiate(BarriersPrefabs[0], new Vector3(-1, 0, z), BarriersPrefabs[0].transform.rotation);
    }
    private void CreateSmallFullBarrier(float z)
    {
        Instantiate(BarriersPrefabs[1], new Vector3(0, 0, z), BarriersPrefabs[1].transform.rotation);
    }
    private void CreateArcBarrier(float z)
    {
        // The arc is raised to y = 0.88 and placed with no rotation instead of the prefab's
        // rotation.
        Instantiate(BarriersPrefabs[2], new Vector3(-0.32f, 0.88f, z), Quaternion.identity);
    }
}
