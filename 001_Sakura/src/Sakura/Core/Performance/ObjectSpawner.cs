/*
 * Each IObjectPool call is passed unchanged to the ObjectPool that ObjectPoolManager holds for
 * _toSpawn. The constructor resolves that pool at once, and the PoolReference getter repeats the
 * lookup whenever the stored reference compares equal to null. Spawned instances, null returns at
 * maximum size and in-use bookkeeping all come from that one shared pool, so every spawner of the
 * same prefab works on the same instances.
 */
using Sakura.Core.Performance;
using System;
using UnityEngine;

namespace Sakura.Core.Performance
{
    [System.Serializable]
    public class ObjectSpawner : CustomBaseClass, IObjectPool
    {
        /// <summary>
        /// The object to spawn.
        /// </summary>
        [SerializeField]
        GameObject _toSpawn;

        /// <summary>
        /// Reference to _toSpawn's ObjectPool.
        /// </summary>
        ObjectPool _poolReference;

        /// <summary>
        /// Initialize this instance with the specified toSpawn.
        /// </summary>
        /// <param name="toSpawn">To spawn.</param>
        public ObjectSpawner(GameObject toSpawn)
        {
            _toSpawn = toSpawn;
            // Resolving here means the pool, and its preloading, is created when the spawner is
            // built rather than on the first spawn.
            AttemptToInitialize();
        }

        #region Properties

        /// <summary>
        /// The object to spawn.
        /// </summary>
        private GameObject ToSpawn
        {
            get
            {
                return _toSpawn;
            }
        }

        /// <summary>
        /// Reference to _toSpawn's ObjectPool.
        /// </summary>
        private ObjectPool PoolReference
        {
            get
            {
                // _poolReference has no SerializeField, so after Unity deserializes this object
                // only _toSpawn remains and the pool is looked up again here.
                if(_poolReference == null)
                {
                    AttemptToInitialize();
                }
                return _poolReference;
            }
        }

        /// <summary>
        /// Attempts to find the ObjectPool reference of _toSpawn.
        /// </summary>
        private void AttemptToInitialize()
        {
            if(_toSpawn == null)
            {
                return;
            }
            // Returns null if the prefab has no APooledObject component; otherwise it returns the
            // registered pool, first creating one with the manager's default settings if none
            // exists.
            _poolReference = ObjectPoolManager.Instance.FindPrefabPool(_toSpawn);
        }

        #endregion

        #region IObjectPool implementation

        public GameObject Spawn(bool enableObject = true, bool parentTransformIsUnspecified = true)
        {
            // The instance's index stays marked in use until Despawn; null comes back when the
            // pool's size option forbids growth.
            return PoolReference.Spawn(enableObject, parentTransformIsUnspecified);
        }

        public GameObject Spawn(Vector3 initialPosition, Quaternion initialRotation, Transform initialParent = null, bool enableObject = true)
        {
            return PoolReference.Spawn(initialPosition, initialRotation, initialParent, enableObject);
        }

        public GameObject DelayedSpawn(float spawnTimer, bool parentTransformIsUnspecified = true, System.Func<bool> cancelSpawnCondition = null)
        {
            // Returns the reserved instance at once, still inactive; a pool coroutine activates it
            // after spawnTimer seconds, or despawns it if cancelSpawnCondition then returns true.
            return PoolReference.DelayedSpawn(spawnTimer, parentTransformIsUnspecified, cancelSpawnCondition);
        }

        public GameObject DelayedSpawn(float spawnTimer, Vector3 initialPosition, Quaternion initialRotation, Transform initialParent = null, Func<bool> cancelSpawnCondition = null)
        {
            return PoolReference.DelayedSpawn(spawnTimer, initialPosition, initialRotation, initialParent, cancelSpawnCondition);
        }

        public void Despawn(APooledObject toDespawn)
        {
            PoolReference.Despawn(toDespawn);
        }

        public void Destroy(GameObject toDestroy)
        {
            PoolReference.Destroy(toDestroy);
        }

        public void ReplacePooledObjectType(GameObject newPooledObject, int newPoolSize = -1)
        {
            PoolReference.ReplacePooledObjectType(newPooledObject, newPoolSize);
        }

        public void DestroyPool()
        {
            // Clears the instances but leaves the pool registered with the manager, so later
            // lookups get the same, now empty, pool.
            PoolReference.DestroyPool();
        }

        public void GraduallyIncreasePool(int targetAmount, int incrementSize, float poolingOffset, bool createTargetAmount = false)
        {
            PoolReference.GraduallyIncreasePool(targetAmount, incrementSize, poolingOffset, createTargetAmount);
        }

        public void Init()
        {
            PoolReference.Init();
        }

        public Transform PoolTransform
        {
            get
            {
                return PoolReference.PoolTransform;
            }
        }

        #endregion
    }
}
