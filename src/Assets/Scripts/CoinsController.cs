/*
 * Handles the pickup of a coin or live item. When a collider tagged as the player enters its
 * trigger, it plays the coin sound, spawns the hit effect 1.5 units above the player, and adds a
 * life or points depending on its own tag. It then sets the destroy flag, and the next Update
 * starts a coroutine that waits five seconds before removing the effect and the item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Common;

namespace Assets.Scripts
{
    public class CoinsController : MonoBehaviour
    {
        public GameObject EffectPrefab;

        private GameObject effect;

        private bool destroy;
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (destroy)
            {
                destroy = false;
                StartCoroutine(DestroyCoin());
            }
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.tag ==ItemTags.Player)
            {
                SoundManagerController.instance.PlaySound(Sounds.Coins);
                // The item is hidden and its collider disabled instead of destroyed at once, so it
                // can't be collected twice while its coroutine still runs.
                gameObject.GetComponent<MeshRenderer>().enabled = false;
                gameObject.GetComponent<Collider>().enabled = false;
                ShowHitEffect(other.gameObject.transform.position + new Vector3(0, 1.5f, 0));
                if (gameObject.tag == ItemTags.LiveItem)
                {
                    GameManager.instance.Score.IncreaseLive();
                }
                else
                {
                    GameManager.instance.Score.IncreasePoints();
                }
                destroy = true;
            }
        }

        private void ShowHitEffect(Vector3 position)
        {
            if(EffectPrefab==null) return;

            effect = Instantiate(EffectPrefab, position, Quaternion.identity);
        }

        IEnumerator DestroyCoin()
        {
            yield return new WaitForSeconds(5);
            Destroy(effect);
            Destroy(gameObject);
        }


    }
}
