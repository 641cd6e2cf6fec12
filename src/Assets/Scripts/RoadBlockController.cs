/*
 * Removes this road block once the first object tagged Player has moved more than 3 units past it
 * along z.
 */
using Assets.Scripts.Common;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
    public class RoadBlockController : MonoBehaviour
    {
        Transform playerTransform;
        Transform _blockTransform;
        private void Start()
        {
            // Looked up once in Start, so the player must exist by then.
            playerTransform = GameObject.FindGameObjectsWithTag(ItemTags.Player).FirstOrDefault().transform;
            _blockTransform = transform;
        }

        private void Update()
        {
        }

        private void LateUpdate()
        {
            // Example: a block at z 10 is destroyed once the player is beyond z 13; a player
            // behind the block leaves it alone.
            if (playerTransform != null)
                if (playerTransform.position.z > _blockTransform.position.z)
                {
                    if (playerTransform.position.z - _blockTransform.position.z > 3)
                        Destroy(gameObject);
                }
        }
    }
}
