/*
 * Each time the object is enabled, turns off emission on every particle system in it and its
 * children and waits one frame. It then turns emission back on and restarts each system along with
 * its children.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
    ParticleSystem[] systems;

    void OnEnable ()
    {
        systems = GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem ps in systems)
        {
            ps.enableEmission=false;
        }

        StartCoroutine("WaitFrame");
    }

    IEnumerator WaitFrame ()
    {
        yield return null;

        foreach(ParticleSystem ps in systems)
            {
                ps.enableEmission=true;
                ps.Play(true);
            }
    }
}
