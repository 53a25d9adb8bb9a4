/*
 * Hands its game object to TPObjectPool.PoolObject on every frame in which its required
 * ParticleSystem is not playing.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class TPRepoolFinishedPS : MonoBehaviour
{
    ParticleSystem _ps;
    
    void Awake()
    {
        _ps = this.GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (!_ps.isPlaying)
        {
            TPSingleton<TPObjectPool>.Get(false).PoolObject(this.gameObject);
        }
    }
}
