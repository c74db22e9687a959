using UnityEngine;
using Sakura.Core;
using Sakura.Core.Performance;
using Sakura.Core.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Abstract class that defines some common aspects shared between poolable objects.
/// </summary>
public abstract class APooledObject : CustomMonoBehaviour, IPooledObject
{
    #region Enums
    /// <summary>
    /// The explicit values keep each serialized integer tied to the same action if members are
    /// reordered.
    /// </summary>
    public enum EOnDisableAction { Despawn = 0, Nothing = 1 }
    #endregion

    #region Fields

    /// <summary>
    /// The default on disable action will change between despawning in the specified Pool or simply disabling this object.
    /// 
    /// Neither of these changes will handle object movement.
    /// </summary>
    public EOnDisableAction defaultOnDisableAction;

    /// <summary>
    /// If sceneLoadedActions isn't specifying a custom bahaviour given a scene name, the default behaviour will be applied when this MonoBehaviour is notified.
    /// </summary>
    public SceneLoadedAction.EOnSceneChangeAction defaultSceneLoadedOnSceneChangeAction;

    /// <summary>
    /// Will determine this object behaviour when a specific scene (by name) is loaded.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    public List<SceneLoadedAction> actionsToTakeOnLoadedScenes;

    #endregion

    #region Poolable

    /// <summary>
    /// This is the position in the pool's storage. UpdateIndex keeps it aligned when entries are
    /// removed.
    /// </summary>
    public int PoolIndex { get; set; }
    public IObjectPool Pool { get ; set ; }
    public bool IsBeingInitialized { get; set; }

    #endregion

    #region Callbacks

    /// <summary>
    /// Called when this object is being removed from its pool.
    /// </summary>
    public abstract void OnSpawn();

    /// <summary>
    /// Called when this object is being returned to its pool.
    /// </summary>
    public abstract void OnDespawn();

    #endregion

    #region Unity Callbacks

    protected virtual void OnEnable()
    {
        // This runs on every enable, including the first activation after instantiation, not only
        // when the object is taken from a pool.
        OnSpawn();
    }

    protected virtual void OnDisable()
    {
        /* There could be other objects disabling their children which are poolable objects prior to Start. */
        if (IsBeingInitialized)
            return;

        // With Despawn selected, an object that has no pool is destroyed rather than just
        // disabled.
        switch (defaultOnDisableAction)
        {
            case EOnDisableAction.Despawn:
                Despawn();
                break;

            case EOnDisableAction.Nothing:
                // Nothing to do
                break;

            default:
                break;
        }
    }
    #endregion

    /// <summary>
    /// Set this object pool and index. This is called when objects are spawned in their respective pool.
    /// </summary>
    public void SetPool(IObjectPool pool, int poolIndex)
    {
        Pool = pool;
        PoolIndex = poolIndex;
    }

    /// <summary>
    /// Updates PoolIndex after a NullReference has been deleted.
    /// </summary>
    public void UpdateIndex(object sender, ObjectPool.NullReferenceIsDeletedEventArgs args)
    {
        // Only entries after the removed one shift down. If index 2 is deleted, 5 becomes 4, while
        // 1 and 2 stay as they are.
        if (args.deletedIndex < PoolIndex)
        {
            PoolIndex--;
        }
    }

    /// <summary>
    /// When a new scene is loaded, it will perform the actions specified in SceneLoadedAction.
    /// 
    /// If none is specified, this object will perform the default action specified in defaultSceneLoadedOnSceneChangeAction.
    /// </summary>
    public void OnSceneChange(object sender, SakuraSceneManager.NewSceneWasLoadedEventArgs args)
    {
        // A null or empty list means every loaded scene gets the default action.
        if (actionsToTakeOnLoadedScenes == null || actionsToTakeOnLoadedScenes.Count <= 0)
        {
            SceneLoadedAction.EOnSceneChangeAction defaultAction = defaultSceneLoadedOnSceneChangeAction;

            switch (defaultAction)
            {
                case SceneLoadedAction.EOnSceneChangeAction.Enable:
                    gameObject.SetActive(true);
                    break;

                case SceneLoadedAction.EOnSceneChangeAction.Disable:
                    gameObject.SetActive(false);

                    // Object was spawned via pool; one with no pool is only disabled.
                    if (Pool != null && gameObject.transform.parent != Pool.PoolTransform)
                    {
                        Despawn();
                    }

                    break;

                case SceneLoadedAction.EOnSceneChangeAction.Ignore:
                    break;

                default:
                    break;
            }

            return;
        }

        // When the list has entries but none matches the loaded scene name, nothing is done at
        // all.
        foreach (SceneLoadedAction act in actionsToTakeOnLoadedScenes)
        {
            if (act.sceneName.Equals(args.sceneName))
            {
                // A matching name with a different LoadSceneMode falls back to the default action.
                if (act.loadSceneMode != args.loadSceneMode)
                {
                    SceneLoadedAction.EOnSceneChangeAction defaultAction = defaultSceneLoadedOnSceneChangeAction;

                    switch (defaultAction)
                    {
                        case SceneLoadedAction.EOnSceneChangeAction.Enable:
                            gameObject.SetActive(true);
                            break;

                        case SceneLoadedAction.EOnSceneChangeAction.Disable:
                            gameObject.SetActive(false);

                            if (Pool != null && gameObject.transform.parent != Pool.PoolTransform)
                            {
                                Despawn();
                            }

                            break;

                        case SceneLoadedAction.EOnSceneChangeAction.Ignore:
                            break;

                        default:
                            break;
                    }

                    // This leaves the loop, so the first entry with a matching name decides the
                    // outcome. A later entry with the same name and the right mode is never
                    // reached.
                    break;
                }

                switch (act.onSceneChangeAction)
                {
                    case SceneLoadedAction.EOnSceneChangeAction.Enable:
                        gameObject.SetActive(true);
                        break;

                    case SceneLoadedAction.EOnSceneChangeAction.Disable:
                        gameObject.SetActive(false);

                        if (Pool != null && gameObject.transform.parent != Pool.PoolTransform)
                        {
                            Despawn();
                        }

                        break;

                    case SceneLoadedAction.EOnSceneChangeAction.Ignore:
                        break;

                    default:
                        break;
                }

                // Only the first matching entry is ever applied.
                break;
            }
        }
    }

    /// <summary>
    /// For objects that are spawned at runtime (Instantiated method) and are not declared inside any pool, will be destroyed. Otherwise, returns the instance to its pool.
    /// </summary>
    public virtual void Despawn()
    {
        /* Object not managed by any pool. */
        if (Pool == null)
        {
            // Destroy takes effect at the end of the frame, so the object still exists for the
            // rest of this frame.
            Destroy(this.gameObject);
            return;
        }
     
        // OnDespawn runs before the pool takes the object back. It never runs for unpooled
        // objects, which are destroyed instead.
        OnDespawn();
        Pool.Despawn(this);
    }
}
