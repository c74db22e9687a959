namespace Sakura.Core.Tools
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Class used to create, save and load RandomAudioClipSO objects.
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "GroupNameHere - (Random Audio Clip)", menuName = "Tools/Audio/Random Audio Clip", order = 2)]
    public class RandomAudioClipSO : BaseAudioSO
    {
        #region Fields

        [Header("Random Audio Clip SO")]
        public string groupName;
        [TextArea(10, 15)]
        public string groupDescription;

        [HideInInspector]
        public List<AudioClipSO> audioClipList;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for the random audio clip scriptableObject
        /// </summary>
        public RandomAudioClipSO()
        {
            Init();
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Initialize references
        /// </summary>
        protected override void Init()
        {
            base.Init();
            
            groupName = "Unspecified";
            // Both date lines are stamped with the creation time, and nothing in this class
            // updates the modification date later.
            groupDescription =
                "[Creation Date]               " + System.DateTime.Now.ToString("dd-MMM-yy") + 
                "\n[Last Modification Date]    " + System.DateTime.Now.ToString("dd-MMM-yy") + 
                "\n \n[Group References]\n- [ExampleClass] InstanceName\n\n[Description]\n";

            audioClipList = new List<AudioClipSO>();
        }

        #endregion

        #region Overridden Functions

        /// <summary>
        /// When called, this function will apply the setting configurations to the given the audio source.
        /// </summary>
        /// <param name="source">AudioSource that its setting will be set on. </param>
        public override void Play(AudioSource source)
        {
            // With an empty list, nothing plays and the source is left untouched.
            if (audioClipList.Count == 0)
            {
                return;
            }

            // The int overload of Random.Range excludes its maximum. With 3 clips the index is 0,
            // 1 or 2, and every entry is equally likely.
            audioClipList[UnityEngine.Random.Range(0, audioClipList.Count)].Play(source);
        }

        #endregion
    }
}
