using Sakura.Core;
using Sakura.Core.Performance;
using Sakura.Core.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Sakura.Core.Performance
{
    /// <summary>
    /// Class that specifies an action to be taken when loading a new scene (according to the scene name).
    /// </summary>
    [System.Serializable]
    public class SceneLoadedAction : CollapsableListItem
    {
        /// <summary>
        /// Actions possible to be taken.
        /// </summary>
        public enum EOnSceneChangeAction { Disable = 0, Enable = 1, Ignore = 2}

        /// <summary>
        /// Name of the scene.
        /// 
        /// WARNING: Renaming scenes might cause this field to reset.
        /// </summary>
        [SceneName(false), Tooltip("Name of the scene.\n\nWARNING: Renaming scenes might cause this field to reset.")]
        public string sceneName;

        /// <summary>
        /// Action that will be taken if the loaded scene's name and LoadSceneMode match.
        /// </summary>
        [Tooltip("Action that will be taken if the loaded scene's name and LoadSceneMode match.")]
        public EOnSceneChangeAction onSceneChangeAction;

        /// <summary>
        /// Answers the question: How was the scene loaded?
        /// </summary>
        [Tooltip("Answers the question: How was the scene loaded?")]
        public LoadSceneMode loadSceneMode;
    }

    /// <summary>
    /// Scriptable object that holds the settings used to gradually fill a pool in batches over time.
    /// </summary>
    [System.Serializable]
    public class GraduallyIncreasePoolSettingsSO : CustomScriptableObject
    {
        /// <summary>
        /// Header and Space attach to the next serialized field, so this header appears above
        /// createOnlyUntilTargetAmount.
        /// </summary>
        [Header("Amount To Add")]
        /// <summary>
        /// When true, regardless of final batch size only targetAmountToAdd objects will be pooled.
        /// </summary>
        [Tooltip("When true, regardless of final batch size only targetAmountToAdd objects will be pooled.")]
        public bool createOnlyUntilTargetAmount;

        /// <summary>
        /// No initializer is given, so a new asset starts with 0 seconds between batches until it
        /// is set in the inspector.
        /// </summary>
        [Space(5)]
        /// <summary>
        /// Time in seconds that needs to pass before batchSize objects are pooled.
        /// </summary>
        [Tooltip("Time in seconds that needs to pass before batchSize objects are pooled.")]
        public float timeBetweenBatchSpawn;

        /// <summary>
        /// batchSize defaults to 1, so each interval pools a single object unless changed. Values
        /// saved in the asset replace this default on load.
        /// </summary>
        [Space(5)]
        [Header("Batch Settings")]
        /// <summary>
        /// How many game objects will be pooled after the amounts of seconds defined by timeBetweenBatchSpawn have passed?
        /// </summary>
        [Tooltip("How many game objects will be pooled after the amounts of seconds defined by timeBetweenBatchSpawn have passed?")]
        public int batchSize = 1;
    }
}
