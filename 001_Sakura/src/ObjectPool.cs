using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sakura.Core;
using Sakura.Core.Performance;
using Sakura.Core.SceneManagement;
using Sakura.Core.Tools;

/// <summary>
/// Keeps instances of one prefab in pooledObjects, where each instance's list position is its
/// PoolIndex. Spawn hands out an inactive, unreserved instance, or grows the pool within the limits
/// set in settings.
/// </summary>
[System.Serializable]
public class ObjectPool : CustomMonoBehaviour, IObjectPool
{
    #region Nested classes, enums, argument, event definitions

    /// <summary>
    /// Carries the position just removed from pooledObjects, so subscribers can correct any stored
    /// index that was above it.
    /// </summary>
    public class NullReferenceIsDeletedEventArgs : System.EventArgs
    {
        public readonly int deletedIndex;

        public NullReferenceIsDeletedEventArgs(int deletedIndex)
        {
            this.deletedIndex = deletedIndex;
        }
    }

    #endregion

    #region Delegates, events

    /// <summary>
    /// The NullReferenceIsDeleted event.
    /// </summary>
    public event System.EventHandler<NullReferenceIsDeletedEventArgs> NullReferenceIsDeleted;

    #endregion

    /// <summary>
    /// Settings that determine the gameobject that will be spawned, the amount, etc.
    /// </summary>
    [Header("Settings")]
    [Tooltip("Settings that determine the gameobject that will be spawned, the amount, etc.")]
    public ObjectPoolSettingsSO settings;

    /// <summary>
    /// GameObject list containing all pooled pooledObject instances.
    /// </summary>
    [SerializeField, HideInInspector, Tooltip("GameObject list containing all pooled pooledObject instances.")]
    public List<GameObject> pooledObjects = new List<GameObject>();

    /// <summary>
    /// GameObject that is currently being used, it change change during runtime so it might not be the pre-defined on settings.
    /// 
    /// When manually creating pools via inspector, this doesn't need to be set. ("Settings" specifies this)
    /// </summary>
    [ReadOnly, Tooltip("GameObject that is currently being used, it change change during runtime so it might not be the pre-defined on settings.\n\nWhen manually creating pools via inspector, this doesn't need to be set. (\"Settings\" specifies this)")]
    public GameObject pooledObject;

    /// <summary>
    /// The pool transform.
    /// </summary>
    [HideInNormalInspector]
    public Transform poolTransform;

    /// <summary>
    /// Contains all the indexes of the objects that are currently being used (through code, useful for in turn damage system, inventory system).
    /// </summary>
    private HashSet<int> _indexesInUse;

    #region Properties

    public Transform PoolTransform
    {
        get { return poolTransform; }
        set { poolTransform = value; }
    }

    #endregion

    #region APooledObject implementation

    /// <summary>
    /// The index stays in _indexesInUse until Despawn, so the object is not handed out again even
    /// if something else deactivates it.
    /// </summary>
    public GameObject Spawn(bool enableObject = true, bool parentTransformIsUnspecified = true)
    {
        int index;
        var toReturn = Spawn(out index, enableObject, parentTransformIsUnspecified);
        _indexesInUse.Add(index);
        return toReturn;
    }

    public GameObject Spawn(Vector3 initialPosition, Quaternion initialRotation, Transform initialParent = null, bool enableObject = true)
    {
        int index;
        var toReturn = Spawn(out index, initialPosition, initialRotation, initialParent, enableObject);
        _indexesInUse.Add(index);
        return toReturn;
    }

    /// <summary>
    /// The object is taken inactive and its index is reserved at once, so no other Spawn can claim
    /// it during the wait. The caller gets the reference before it is active.
    /// </summary>
    public GameObject DelayedSpawn(float spawnTimer, bool parentTransformIsUnspecified = true, System.Func<bool> cancelSpawnCondition = null)
    {
        int reservedIndex;
        var reservedGameObject = Spawn(out reservedIndex, false, parentTransformIsUnspecified);
        _indexesInUse.Add(reservedIndex);
        StartCoroutine(IEDelayedSpawnSetActive(reservedGameObject, spawnTimer, cancelSpawnCondition));
        return reservedGameObject;
    }

    public GameObject DelayedSpawn(float spawnTimer, Vector3 initialPosition, Quaternion initialRotation, Transform initialParent = null, System.Func<bool> cancelSpawnCondition = null)
    {
        int reservedIndex;
        var reservedGameObject = Spawn(out reservedIndex, initialPosition, initialRotation, initialParent, false);
        _indexesInUse.Add(reservedIndex);
        StartCoroutine(IEDelayedSpawnSetActive(reservedGameObject, spawnTimer, cancelSpawnCondition));
        return reservedGameObject;
    }

    /// <summary>
    /// PoolIndex must match the object's position in pooledObjects; UpdateIndex keeps it in step
    /// when entries are removed. Null is ignored.
    /// </summary>
    public void Despawn(APooledObject toDespawn)
    {
        if(toDespawn == null)
        {
            return;
        }

        pooledObjects[toDespawn.PoolIndex].SetActive(false);
        _indexesInUse.Remove(toDespawn.PoolIndex);

        var toDespawnTransform = toDespawn.transform;
        if(toDespawnTransform.parent != poolTransform)
        {
            toDespawnTransform.SetParent(poolTransform);
        }
    }

    /// <summary>
    /// Destroys the toDestroy gameObject, but it also checks if it resides inside the pool.
    /// If it does, the pool will attempt to destroy it
    /// </summary>
    /// <param name="toDestroy">To destroy.</param>
    public void Destroy(GameObject toDestroy)
    {
        if(toDestroy == null)
        {
            return;
        }

        // Deactivated even when it is not pooled, but only a pooled instance is destroyed. Its
        // entry stays in the list as a destroyed reference until a Spawn scan reaches it and
        // removes it.
        toDestroy.SetActive(false);
        foreach(var go in pooledObjects)
        {
            if(go.Equals(toDestroy))
            {
                UnityEngine.Object.Destroy(go);
                break;
            }
        }
    }

    /// <summary>
    /// A newPoolSize of zero or less falls back to settings.initialPoolSize, and only the AllAtOnce
    /// modes use it; the gradual modes take their sizes from settings.
    /// </summary>
    public void ReplacePooledObjectType(GameObject newPooledObject, int newPoolSize = -1)
    {
        if(newPooledObject == null)
        {
            return;
        }
        DestroyPool();
        InitializePool(newPooledObject, newPoolSize);
    }

    public void DestroyPool()
    {
        // Every instance is destroyed, whether in use or not.
        foreach(var go in pooledObjects)
        {
            UnityEngine.Object.Destroy(go); // Nulls all existing pooled references in pool
        }
        pooledObjects.Clear(); // To make it functional again, we need to clear the Null references
        _indexesInUse.Clear(); // The destroyed instances no longer hold their positions
    }

    /// <summary>
    /// Example: with 10 pooled, targetAmount 5 grows the pool to 15 when createTargetAmount is
    /// true. When it is false the target is a total, so nothing is added.
    /// </summary>
    public void GraduallyIncreasePool(int targetAmount, int incrementSize, float poolingOffset, bool createTargetAmount = false)
    {
        StartCoroutine(IEGraduallyIncreasePool(createTargetAmount ? (pooledObjects.Count + targetAmount) : targetAmount, incrementSize, poolingOffset));
    }

    public void Init()
    {
        InitValues();
        InitializePool();
    }

    #endregion

    private void OnNullReferenceIsDeleted(int deletedIndex)
    {
        if(NullReferenceIsDeleted != null)
        {
            NullReferenceIsDeleted.Invoke(this, new NullReferenceIsDeletedEventArgs(deletedIndex));
        }
    }

    /// <summary>
    /// A passed prefab replaces the current one. Otherwise the settings prefab is used only when
    /// none is set, and with neither, nothing is created.
    /// </summary>
    private void InitializePool(GameObject newPooledObject = null, int targetPoolSize = -1)
    {
        if(newPooledObject != null)
        {
            pooledObject = newPooledObject;
        }

        if(pooledObject == null && (settings == null || settings.pooledObject == null))
        {
            return;
        }
        else if(pooledObject == null)
        {
            pooledObject = settings.pooledObject;
        }

        StartCoroutine(IEInitializePool(targetPoolSize));
    }

    /// <summary>
    /// A targetPoolSize of zero or less means settings.initialPoolSize. StartCoroutine runs this up
    /// to its first yield at once, so AllAtOnce instances exist by the time InitializePool returns.
    /// </summary>
    private IEnumerator IEInitializePool(int targetPoolSize = -1)
    {
        switch(settings.preLoadOptions)
        {
            case ObjectPoolSettingsSO.PreLoadOptions.AllAtOnce:
                for(int i = 0; i < (targetPoolSize <= 0 ? settings.initialPoolSize : targetPoolSize); ++i)
                {
                    IncreasePoolSize();
                }
                break;
            case ObjectPoolSettingsSO.PreLoadOptions.Gradually:
                GraduallyIncreasePool(settings.initialPoolSize, settings.graduallyIncreasePoolSettingsSO.batchSize, settings.graduallyIncreasePoolSettingsSO.timeBetweenBatchSpawn, !settings.graduallyIncreasePoolSettingsSO.createOnlyUntilTargetAmount);
                break;
            case ObjectPoolSettingsSO.PreLoadOptions.AllAtOnceAfterTime:
                yield return new WaitForSeconds(settings.preLoadWaitTimer);
                for(int i = 0; i < (targetPoolSize <= 0 ? settings.initialPoolSize : targetPoolSize); ++i)
                {
                    IncreasePoolSize();
                }
                break;
            case ObjectPoolSettingsSO.PreLoadOptions.GraduallyAfterTime:
                yield return new WaitForSeconds(settings.preLoadWaitTimer);
                GraduallyIncreasePool(settings.initialPoolSize, settings.graduallyIncreasePoolSettingsSO.batchSize, settings.graduallyIncreasePoolSettingsSO.timeBetweenBatchSpawn, !settings.graduallyIncreasePoolSettingsSO.createOnlyUntilTargetAmount);
                break;
        }
        yield return null;
    }

    /// <summary>
    /// The cancel condition is checked once, after the wait. A cancelled object is returned through
    /// its APooledObject rather than left reserved.
    /// </summary>
    private IEnumerator IEDelayedSpawnSetActive(GameObject reservedGameObject, float timer, System.Func<bool> cancelSpawnCondition = null)
    {
        // A pool at its maximum size reserved nothing to activate.
        if(reservedGameObject == null)
        {
            yield break;
        }

        yield return new WaitForSeconds(timer);

        if(cancelSpawnCondition == null || !cancelSpawnCondition())
        {
            reservedGameObject.SetActive(true);
        }
        else
        {
            reservedGameObject.GetComponent<APooledObject>().Despawn();
        }
    }

    private IEnumerator IEGraduallyIncreasePool(int targetAmount, int incrementSize, float poolingOffset)
    {
        while(targetAmount > pooledObjects.Count)
        {
            // The last batch is cut to what remains: with a target of 10, 8 pooled and an
            // increment of 5, the batch is 2. The first batch starts before any wait.
            int batchSize = pooledObjects.Count + incrementSize > targetAmount ? targetAmount - pooledObjects.Count : incrementSize;
            for(int i = 0; i < batchSize; ++i)
            {
                IncreasePoolSize();
            }
            yield return new WaitForSeconds(poolingOffset);
        }
    }

    private GameObject IncreasePoolSize(bool enableObject = false, bool parentTransformIsUnspecified = true)
    {
        // Growth is allowed for IndefiniteMax, for PreDefinedMax below maxPoolSize, and for
        // OnlyInitialBatch below initialPoolSize; otherwise null is returned. With the default
        // maxPoolSize of -1, PreDefinedMax never grows.
        if(settings.maxPoolSizeOption == ObjectPoolSettingsSO.PoolSizeOptions.IndefiniteMax || (settings.maxPoolSizeOption == ObjectPoolSettingsSO.PoolSizeOptions.PreDefinedMax && pooledObjects.Count < settings.maxPoolSize || settings.maxPoolSizeOption == ObjectPoolSettingsSO.PoolSizeOptions.OnlyInitialBatch && pooledObjects.Count < settings.initialPoolSize))
        {
            var toSpawn = Instantiate(pooledObject);
            var poolObj = toSpawn.GetComponent<APooledObject>();
            // Count is read before the Add below, so the given index is the slot this instance
            // will occupy.
            poolObj.SetPool(this, pooledObjects.Count);
            // Lets the instance correct its PoolIndex when Spawn removes destroyed entries before
            // it.
            NullReferenceIsDeleted += poolObj.UpdateIndex;
            SakuraSceneManager.NewSceneHasBeenLoaded += poolObj.OnSceneChange;
            // The flag is raised only around the activation change below, so handlers run by it
            // can see the setup state.
            poolObj.IsBeingInitialized = true;
            toSpawn.SetActive(enableObject);
            poolObj.IsBeingInitialized = false;
            // Reparented only when the caller gives no parent; world position is kept.
            if(parentTransformIsUnspecified)
            {
                toSpawn.transform.SetParent(poolTransform, true);
            }
            pooledObjects.Add(toSpawn);
            return toSpawn;
        }
        return null;
    }

    /// <summary>
    /// Scans from the last entry down and takes the first inactive instance whose index is not
    /// reserved, removing destroyed entries passed on the way. If none is free, the pool grows and
    /// the new last index is returned.
    /// </summary>
    private GameObject Spawn(out int index, bool enableObject = true, bool parentTransformIsUnspecified = true)
    {
        GameObject toReturn = null;
        var nullReferenceContainer = new HashSet<int>();
        var reservedForReactivationAllowed = false;
        int reservedIndex = 0;

        for(int i = pooledObjects.Count - 1; i >= 0; --i)
        {
            toReturn = pooledObjects[i];
            if(toReturn == null)
            {
                nullReferenceContainer.Add(i); // Helper container to ajust accordingly the trans form parent values
            }
            else
            {
                // Inactive alone is not enough, because a DelayedSpawn reservation stays inactive
                // until its timer ends.
                if(!toReturn.activeInHierarchy && !_indexesInUse.Contains(i))
                {
                    reservedIndex = i; // Reserved in case a null reference has previously been found
                    reservedForReactivationAllowed = true;
                    break;
                }
            }
        }

        foreach(var i in nullReferenceContainer)
        {
            // Deletes the the Null references and Adjust respectively the array or pooledObjectInstances transform children
            pooledObjects.RemoveAt(i);

            if(i < reservedIndex)
            {
                // If the reservedIndex was greater than the null index, then it is in front of the reserved index
                // We need to adjust the index to account for this
                --reservedIndex;
            }

            // Reserved indexes above the removed entry shift down with it, as the pooled
            // objects' own indexes do.
            var shiftedIndexesInUse = new HashSet<int>();
            foreach(var inUse in _indexesInUse)
            {
                if(inUse != i)
                {
                    shiftedIndexesInUse.Add(inUse > i ? inUse - 1 : inUse);
                }
            }
            _indexesInUse = shiftedIndexesInUse;

            // Raised once per removed entry so every pooled object can update its stored index.
            OnNullReferenceIsDeleted(i);
        }

        if(reservedForReactivationAllowed)
        {
            var toReturnTransform = toReturn.transform;
            if(parentTransformIsUnspecified)
            {
                if((toReturnTransform.parent == null || toReturnTransform.parent != poolTransform))
                {
                    toReturnTransform.SetParent(poolTransform);
                }
            }
            toReturn.SetActive(enableObject);

            index = reservedIndex; // Avoids inconsistencies
            return toReturn;
        }

        // IncreasePoolSize returns null when the size option forbids growth, and then no index
        // is reserved.
        var toSpawn = IncreasePoolSize(enableObject, parentTransformIsUnspecified);
        index = toSpawn == null ? -1 : pooledObjects.Count - 1; // Avoids inconsistencies

        return toSpawn;
    }

    /// <summary>
    /// Only recommended on initialization, since it instantiates more values.
    /// </summary>
    private GameObject Spawn(out int index, Vector3 initialPosition, Quaternion initialRotation, Transform initialParent = null, bool enableObject = true)
    {
        // Taken inactive so parent, position and rotation are all set before it is enabled. The
        // pool parent is applied only when no initialParent is given.
        var toReturn = Spawn(out index, false, initialParent == null);
        // A pool at its maximum size has nothing to hand out.
        if(toReturn == null)
        {
            return null;
        }
        if(initialParent != null)
        {
            toReturn.transform.SetParent(initialParent);
        }
        toReturn.transform.position = initialPosition;
        toReturn.transform.rotation = initialRotation;
        toReturn.SetActive(enableObject);
        return toReturn;
    }

    private void InitValues()
    {
        if(pooledObject == null && settings != null && settings.pooledObject)
        {
            pooledObject = settings.pooledObject;
        }

        if(pooledObjects == null)
        {
            pooledObjects = new List<GameObject>();
        }
    }

    #region Base implementation

    private void Awake()
    {
        // _indexesInUse exists only from here on, so the public Spawn methods need Awake to have
        // run. poolTransform is always reset to this object's transform.
        _indexesInUse = new HashSet<int>();
        poolTransform = gameObject.transform;
    }

    private void Start()
    {
        // A pool with neither a prefab nor settings stays empty until Init or
        // ReplacePooledObjectType is called.
        if(pooledObject != null || settings != null)
        {
            Init();
        }
    }

    #endregion

}
