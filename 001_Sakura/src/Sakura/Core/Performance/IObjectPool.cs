using System;
using UnityEngine;

namespace Sakura.Core.Performance
{
    /// <summary>
    /// A pool of reusable instances of one prefab: objects are spawned from it and despawned back
    /// into it instead of being instantiated and destroyed.
    /// </summary>
    public interface IObjectPool
    {
        #region Properties

        /// <summary>
        /// Transform under which the pooled (inactive) objects are kept.
        /// </summary>
        Transform PoolTransform { get; }

        #endregion

        #region Spawning

        /// <summary>
        /// Takes an object out of the pool.
        /// </summary>
        GameObject Spawn(bool enableObject = true, bool parentTransformIsUnspecified = true);

        /// <summary>
        /// Takes an object out of the pool and places it.
        /// </summary>
        GameObject Spawn(Vector3 initialPosition, Quaternion initialRotation, Transform initialParent = null, bool enableObject = true);

        /// <summary>
        /// Takes an object out of the pool and enables it after spawnTimer seconds, unless cancelSpawnCondition holds by then.
        /// </summary>
        GameObject DelayedSpawn(float spawnTimer, bool parentTransformIsUnspecified = true, Func<bool> cancelSpawnCondition = null);

        /// <summary>
        /// Takes an object out of the pool, places it and enables it after spawnTimer seconds, unless cancelSpawnCondition holds by then.
        /// </summary>
        GameObject DelayedSpawn(float spawnTimer, Vector3 initialPosition, Quaternion initialRotation, Transform initialParent = null, Func<bool> cancelSpawnCondition = null);

        /// <summary>
        /// Returns an object to the pool.
        /// </summary>
        void Despawn(APooledObject toDespawn);

        #endregion

        #region Pool Management

        /// <summary>
        /// Removes an object from the pool and destroys it.
        /// </summary>
        void Destroy(GameObject toDestroy);

        /// <summary>
        /// Replaces the prefab the pool holds, optionally with a new pool size.
        /// </summary>
        void ReplacePooledObjectType(GameObject newPooledObject, int newPoolSize = -1);

        /// <summary>
        /// Destroys the pool and every object in it.
        /// </summary>
        void DestroyPool();

        /// <summary>
        /// Grows the pool towards targetAmount, incrementSize objects every poolingOffset seconds.
        /// </summary>
        void GraduallyIncreasePool(int targetAmount, int incrementSize, float poolingOffset, bool createTargetAmount = false);

        /// <summary>
        /// Creates the pool's initial objects.
        /// </summary>
        void Init();

        #endregion
    }
}
