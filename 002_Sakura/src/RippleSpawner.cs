using UnityEngine;
using System.Collections.Generic;
using Sakura.Core.Tools;
using MovementEffects;

/// <summary>
/// Script placed on the Ripple prefab. It handles spawning ripples and putting them back into the pool.
/// </summary>
public class RippleSpawner : APooledObject
{
    public GameObject toSpawn;
    public int spawnAmount;
    [RangedFloat(0f, 1f)]
    public RangedFloat timeBetweenSpawns;

    /// <summary>
    /// Handles spawning new ripples before putting this ripple back into the pool.
    /// </summary>
    IEnumerator<float> Spawn()
    {
        // If spawnAmount is zero or negative, the loop is skipped and the ripple just waits one
        // frame, then despawns.
        for (int i = 0; i < spawnAmount; i++)
        {
            // The first ripple appears at once. Each later one waits timeBetweenSpawns seconds,
            // counted down frame by frame.
            float waitTime = (i == 0) ? 0f : timeBetweenSpawns;
            while (waitTime > 0f)
            {
                waitTime -= Time.deltaTime;
                yield return Timing.WaitForOneFrame;
            }

            Instantiate(toSpawn, gameObject.transform.position, gameObject.transform.rotation);
        }
        
        yield return Timing.WaitForOneFrame;
        Despawn();
    }

    public override void OnSpawn()
    {
        Timing.RunCoroutine(Spawn());
    }

    public override void OnDespawn()
    {
    }
}
