/*
 * Reuses instantiated game objects grouped by a type string. Add first looks for an inactive entry
 * of that type, then moves, rotates and reactivates it. Only when none is free does it clone the
 * prefab and record a new entry. Remove marks the matching entry free and deactivates it, so the
 * next Add of that type can take it back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Common
{
    public class PrefabPool
    {
        public PrefabPool()
        {
            Prefabs = new List<PrefabPool.PrefabQueue>();
        }    

        public List<PrefabQueue> Prefabs { get; set; }

        public GameObject Add(GameObject prefabToClone, Vector3 position, float angle, string type, bool matchGroundAngle)
        {
            // On reuse, prefabToClone is not consulted: any free entry with the same type string
            // is returned, so each type string has to stand for one prefab.
            var prefabQueue = Prefabs.Where(t => t.PrefabType == type && !t.IsSpawned).FirstOrDefault();

            if (prefabQueue == null)
            {
                prefabQueue = new PrefabQueue();

                var prefab = GameObject.Instantiate(prefabToClone, position, prefabToClone.transform.rotation);              
                prefab.name = prefabToClone.name;

                // A new clone keeps the prefab's own rotation unless the angle is non-zero and
                // matching is on. For example, angle 0 leaves it as authored.
                if (angle != 0 && matchGroundAngle)
                {
                    prefab.transform.localEulerAngles = new Vector3(0, 0, angle);
                }


                
                prefabQueue.PrefabType = type;
                prefabQueue.Prefab = prefab;
                prefabQueue.IsSpawned = true;             
                prefabQueue.Prefab.SetActive(true);


                Prefabs.Add(prefabQueue);
            }
            else
            {
                prefabQueue.Prefab.transform.position = position;

                // A reused object keeps the rotation from its last use when the angle is 0 or
                // matching is off.
                if (angle != 0 && matchGroundAngle)
                {
                    prefabQueue.Prefab.transform.localEulerAngles = new Vector3(0, 0, angle);
                }

                prefabQueue.IsSpawned = true;

                prefabQueue.Prefab.SetActive(true); 
            }

            return prefabQueue.Prefab;
        }


        /// <summary>
        /// Objects this pool did not create are ignored. Entries stay in the list permanently and
        /// are only flagged free.
        /// </summary>
        public void Remove(GameObject prefab)
        {
            var prefabQueue = Prefabs.Where(p => p.Prefab == prefab).FirstOrDefault();

            if (prefabQueue != null)
            {
                prefabQueue.IsSpawned = false;
                prefabQueue.Prefab.SetActive(false);
            }   

        }

        public class PrefabQueue
        {
            public PrefabQueue()
            {
            }

            public GameObject Prefab { get; set; }

            public string PrefabType { get; set; }

            public bool IsSpawned { get; set; }
        }

    }
}
