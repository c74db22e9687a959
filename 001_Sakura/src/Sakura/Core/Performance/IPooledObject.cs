namespace Sakura.Core.Performance
{
    /// <summary>
    /// An object that can belong to an <see cref="IObjectPool"/> and be spawned from and despawned into it.
    /// </summary>
    public interface IPooledObject
    {
        #region Poolable

        /// <summary>
        /// Position in the pool's storage.
        /// </summary>
        int PoolIndex { get; set; }

        /// <summary>
        /// The pool this object belongs to; null when it is not pooled.
        /// </summary>
        IObjectPool Pool { get; set; }

        /// <summary>
        /// True while the pool is creating the object.
        /// </summary>
        bool IsBeingInitialized { get; set; }

        #endregion

        #region Callbacks

        /// <summary>
        /// Called when this object is being removed from its pool.
        /// </summary>
        void OnSpawn();

        /// <summary>
        /// Called when this object is being returned to its pool.
        /// </summary>
        void OnDespawn();

        #endregion

        #region Methods

        /// <summary>
        /// Sets this object's pool and index.
        /// </summary>
        void SetPool(IObjectPool pool, int poolIndex);

        /// <summary>
        /// Returns this object to its pool (or destroys it when it has none).
        /// </summary>
        void Despawn();

        #endregion
    }
}
