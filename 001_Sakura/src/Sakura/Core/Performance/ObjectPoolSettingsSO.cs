using UnityEngine;

namespace Sakura.Core.Performance
{
    /// <summary>
    /// Asset describing one pool: which prefab, how and when the first batch is built, and how far
    /// the pool may grow. ObjectPool reads it on every growth step, so changes to the asset apply
    /// to later growth.
    /// </summary>
    [System.Serializable]
    public class ObjectPoolSettingsSO : CustomScriptableObject
    {
        /// <summary>
        /// Checked by ObjectPool before every new instance, and no option removes instances already
        /// made. Under PreDefinedMax the code checks only the upper bound, maxPoolSize;
        /// initialPoolSize is not enforced as a minimum.
        /// </summary>
        public enum PoolSizeOptions
        {
            /// <summary>
            /// The amount of pooled objects that can be created is unlimited, they will be created as they are needed and requested.
            /// Useful when it is uncertain the amount of objects needed but there shouldn't be a shortage (i.e. the bullets of a bullet hell).
            /// </summary>
            IndefiniteMax,
            /// <summary>
            /// There can only be between initialPoolSize and maxPoolSize amount of pooled objects.
            /// </summary>
            PreDefinedMax,
            /// <summary>
            /// There will only be initialPoolSize number of pooled objects at any given time.
            /// Useful when it is intended to have a limited amount of something.
            /// </summary>
            OnlyInitialBatch
        }

        /// <summary>
        /// The AfterTime modes wait preLoadWaitTimer seconds and then do the same work as their
        /// plain counterparts. The Gradually modes take batch size and spacing from
        /// graduallyIncreasePoolSettingsSO, which must be set for them.
        /// </summary>
        public enum PreLoadOptions
        {
            /// <summary>
            /// As the option implies, the pooledObjects will be created at the moment the CustomMonoBehaviour is loaded.
            /// </summary>
            AllAtOnce,
            /// <summary>
            /// This option will make the pooledObjects to be gradually added (the first sub-batch is immediately added though) as the options specify.
            /// </summary>
            Gradually,
            /// <summary>
            /// Same functionality as AllAtOnce, but preloading will only happen after a pre-defined amount of time has passed.
            /// </summary>
            AllAtOnceAfterTime,
            /// <summary>
            /// Same functionality as Gradually, but preloading will only happen after a pre-defined amount of time has passed.
            /// </summary>
            GraduallyAfterTime,
        }

        /// <summary>
        /// GameObject that the pooled list will be made out of.
        /// </summary>
        [Tooltip("GameObject that the pooled list will be made out of.")]
        public GameObject pooledObject;

        /// <summary>
        /// Determines how the first batch of pooledObjects will be made.
        /// 
        /// All At Once: As the option implies, the pooledObjects will be created at the moment the CustomMonoBehaviour is loaded.
        /// 
        /// Gradually: This option will make the pooledObjects to be gradually added (the first sub-batch is immediately added though) as the options specify.
        /// 
        /// All At Once (After Time):Same functionality as AllAtOnce, but preloading will only happen after a pre-defined amount of time has passed.
        /// 
        /// Gradually (After Time): Same functionality as Gradually, but preloading will only happen after a pre-defined amount of time has passed.
        /// </summary>
        [Tooltip("Determines how the first batch of pooledObjects will be made.\n\nAll At Once: As the option implies, the pooledObjects will be created at the moment the CustomMonoBehaviour is loaded.\n\nGradually: This option will make the pooledObjects to be gradually added (the first sub-batch is immediately added though) as the options specify.\n\nAll At Once (After Time):Same functionality as AllAtOnce, but preloading will only happen after a pre-defined amount of time has passed.\n\nGradually (After Time): Same functionality as Gradually, but preloading will only happen after a pre-defined amount of time has passed.")]
        public PreLoadOptions preLoadOptions;

        /// <summary>
        /// Settings that will be implemented if preLoadOption is PreLoadOptions.Gradually or PreLoadOptions.GraduallyAfterTime.
        /// </summary>
        public GraduallyIncreasePoolSettingsSO graduallyIncreasePoolSettingsSO;

        /// <summary>
        /// Amount of time that needs to be waited before the pooling initialization starts.
        /// </summary>
        [Tooltip("Amount of time that needs to be waited before the pooling initialization starts.")]
        public float preLoadWaitTimer;

        /// <summary>
        /// Initial number of instances of pooledObject the list will contain once created.
        /// 
        /// Leave on 0 if inteded to be gradually increased as the game runs.
        /// 
        /// </summary>
        [Tooltip("Initial number of instances of pooledObject the list will contain once created.\n\nLeave on 0 if inteded to be gradually increased as the game runs.")]
        public int initialPoolSize;

        /// <summary>
        /// Determines the MAX size this pool is allowed to have at any given time.
        /// 
        /// Indefinite Max: The amount of pooled objects that can be created is unlimited, they will be created as they are needed and requested.
        /// Useful when it is uncertain the amount of objects needed but there shouldn't be a shortage (i.e. the bullets of a bullet hell).
        /// 
        /// Pre-Defined Max: There can only be between initialPoolSize and maxPoolSize amount of pooled objects.
        /// 
        /// Only Initial Batch: There will only be initialPoolSize number of pooled objects at any given time.
        /// Useful when it is intended to have a limited amount of something.
        /// </summary>
        [Tooltip("Determines the MAX size this pool is allowed to have at any given time.\n\nIndefinite Max: The amount of pooled objects that can be created is unlimited, they will be created as they are needed and requested.\nUseful when it is uncertain the amount of objects needed but there shouldn't be a shortage (i.e. the bullets of a bullet hell).\n\nPre-Defined Max: There can only be between initialPoolSize and maxPoolSize amount of pooled objects.\n\nOnly Initial Batch: There will only be initialPoolSize number of pooled objects at any given time.\nUseful when it is intended to have a limited amount of something.")]
        public PoolSizeOptions maxPoolSizeOption;

        /// <summary>
        /// Max allowed of pooledObjects that can be created.
        /// 
        /// Used when maxPoolSizeOption is PoolSizeOptions.PreDefinedMax.
        /// </summary>
        [Tooltip("Max allowed of pooledObjects that can be created.\n\nUsed when maxPoolSizeOption is PoolSizeOptions.PreDefinedMax.")]
        public int maxPoolSize = -1;
    }
}
