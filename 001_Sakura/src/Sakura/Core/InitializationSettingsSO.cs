using UnityEngine;
using System.Collections; // Required to use IEnumerator in our fuction (which can help us with other use cases).
using System.Collections.Generic; // Required to use Dictionaries.

#region Class Description
//  Detailed intention and Class description of InitializationSettingsSO.cs.
//
//  This ScriptableObject should only store values that serve no purpose in game,
//  as it will directly read the values from the ScriptableObject file in resources.
//------------END OF Class Description---------------
#endregion

namespace Sakura.Core
{
    /// <summary>
    /// The fixed values here come straight from the asset and are not saved with player data.
    /// </summary>
    [System.Serializable]
    public class InitializationSettingsSO : CustomScriptableObject
    {
        #region Variables
        /// <summary>
        /// Holds value of target frame rate the game should aim to render the game at. 
        /// 
        /// Framerate is more than just image rendering, as it also affects the amount of input frames the game has, so keep it in mind.
        /// 
        /// Needs to be set, in order to prevent system overheating or uneven gameplay results because of volatile frame range.
        /// </summary>
        [Range(30, 60),
        Tooltip("Target frame rate the game should aim to render the game at.\n\nFramerate is more than just image rendering, as it also affects the amount of input frames the game has, so keep it in mind.\n\nNeeds to be set, in order to prevent system overheating or uneven gameplay results because of volatile frame range.")]
        public int targetFrameRate = 60;
        #endregion
    }
}
