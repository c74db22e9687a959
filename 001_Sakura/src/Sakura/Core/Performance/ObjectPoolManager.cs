using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sakura.Core.Performance;
using Rotorz.Extras.Collections;

namespace Sakura.Core.Performance
{
    /// <summary>
    /// Closed, non-generic subclasses give the Unity serializer and the Rotorz editor a concrete
    /// type for the prefab-to-pool dictionary.
    /// </summary>
    public sealed class EditableOrderedDictionary_GameObject_ObjectPool : EditableEntry<OrderedDictionary_GameObject_ObjectPool>
    { }

    [Serializable]
    [EditableEntry(typeof(EditableOrderedDictionary_GameObject_ObjectPool))]
    public sealed class OrderedDictionary_GameObject_ObjectPool : Rotorz.Extras.Collections.OrderedDictionary<GameObject, ObjectPool>
    { }

    /// <summary>
    /// Contains all of the pools that have been created during a level (scene).
    /// Also contains methods to attest functionality, and if none existed to create.
    /// </summary>
    public class ObjectPoolManager : Singleton<ObjectPoolManager>
    {
        #region Properties regarding Diagnostics

        /// <summary>
        /// True only when every key prefab has an APooledObject; an empty dictionary gives true.
        /// </summary>
        public bool Debug_DoAllPoolsHaveValidGameObjects
        {
            get
            {
                foreach(var pooledPrefab in allObjectPools.Keys)
                {
                    if(pooledPrefab.GetComponent<APooledObject>() == null)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        #endregion

        /// <summary>
        /// Default settings that will be implemented to runtime created pools.
        /// </summary>
        [Tooltip("Default settings that will be implemented to runtime created pools.")]
        public ObjectPoolSettingsSO defaultSettings;

        /// <summary>
        /// Pre loaded pools that have been made available thanks to an Editor window.
        /// </summary>
        [HideInInspector]
        public List<ObjectPoolSettingsSO> preLoadedPools = new List<ObjectPoolSettingsSO>();

        /// <summary>
        /// When placed in inspector, the pool will be filled with gameobjects that have an attached pooledobject (to be initialized/destroyed) and have inactive state, then it will be able to create an already existing pool, or new one according to the need during runtime.
        /// </summary>
        public OrderedDictionary_GameObject_ObjectPool allObjectPools;

        /// <summary>
        /// When created and/or setup pool has nonexisting index reference, the pool will attempt to create one if specifiedOptions != CheckForMissingValuesOptions.AllowMissingValues.
        /// </summary>
        /// <returns>The prefab pool.</returns>
        /// <param name="toFindPoolOf">To find pool of.</param>
        public ObjectPool FindPrefabPool(GameObject toFindPoolOf)
        {
            // toFindPoolOf must not be null. A prefab without an APooledObject gets no pool, and
            // null is returned.
            if(toFindPoolOf.GetComponent<APooledObject>() == null)
            {
                return null;
            }

            if(allObjectPools.TryGetValue(toFindPoolOf, out var toReturn))
            {
                return toReturn;
            }
            // A missing pool is created on demand with defaultSettings, so the key is present
            // after this call.
            CreatePool(toFindPoolOf);
            allObjectPools.TryGetValue(toFindPoolOf, out toReturn);
            return toReturn;
        }

        /// <summary>
        /// Creates the pool with settings taken from settingsToUse.
        /// </summary>
        public void CreatePool(ObjectPoolSettingsSO settingsToUse)
        {
            // The cast picks the GameObject overload, since a bare null would match both
            // overloads.
            CreatePool((GameObject)null, settingsToUse);
        }

        /// <summary>
        /// Creates the pool with newPooledObject either as a pool pooledObjects, or if already exists, recreates it it with settings taken from settingsToUse (if newPooledObject is null, it will take the first new gameobject from settingsToUse to use as base pool).
        /// </summary>
        public void CreatePool(APooledObject newPooledObject, ObjectPoolSettingsSO settingsToUse = null)
        {
            CreatePool(newPooledObject != null ? newPooledObject.gameObject : null, settingsToUse);
        }

        /// <summary>
        /// Creates the pool with newPooledObject either as a pool pooledObjects, or if already exists, recreates it it with settings taken from settingsToUse (if newPooledObject is null, it will take the first new gameobject from settingsToUse to use as base pool).
        /// </summary>
        public void CreatePool(GameObject newPooledObject, ObjectPoolSettingsSO settingsToUse = null)
        {
            if(newPooledObject == null)
            {
                if(settingsToUse == null || settingsToUse.pooledObject == null)
                {
                    return;
                }
            }

            // An existing pool for the same prefab is kept as it is; settingsToUse is not applied
            // to it.
            if(allObjectPools.ContainsKey(newPooledObject != null ? newPooledObject : settingsToUse.pooledObject))
            {
                return;
            }

            var toCreate = new GameObject();
            // Pools outlive scene loads.
            DontDestroyOnLoad(toCreate);
            // Awake runs inside AddComponent on an active object, so the pool's in-use set and
            // transform exist before Init.
            var poolComp = toCreate.AddComponent<ObjectPool>();
            poolComp.pooledObject = (newPooledObject != null ? newPooledObject : settingsToUse.pooledObject);
            poolComp.settings = (settingsToUse != null ? settingsToUse : defaultSettings);
            poolComp.Init();
            // Keyed by the prefab, never by an instance.
            allObjectPools.Add(poolComp.pooledObject, poolComp);
        }

        private void PreLoadPools()
        {
            foreach(var pool in preLoadedPools)
            {
                CreatePool(pool);
            }
        }

        #region Base implementation

        private void Awake()
        {
            // Settings entries without a prefab are skipped by CreatePool.
            PreLoadPools();
        }

        #endregion

    }
}
