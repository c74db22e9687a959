namespace Sakura.Core.Tools
{
    using UnityEngine;
    
    /// <summary>
    /// All audibles inherit from this class.
    /// </summary>
    public abstract class BaseAudioSO : CustomScriptableObject
    {
        /// <summary>
        /// Play the information inside the scriptable object.
        /// </summary>
        /// <param name="source">Source in which the audio will be played from.</param>
        public abstract void Play(AudioSource source);
    }
}
