using UnityEngine;

namespace Sakura.Core.DebugTools
{
    /// <summary>
    /// Switches the debug tools on and off; the FPS counter starts as the preferences say.
    /// </summary>
    public class DebugTools : Singleton<DebugTools>
    {
        [SerializeField]
        private DebugToolsPreferencesSO _preferences = null;

        [SerializeField]
        private FPSCounter _fpsCounter = null;

        /// <summary>
        /// Without an assigned counter, the one on this object is used, added if there is none.
        /// </summary>
        private void Awake()
        {
            if (_fpsCounter == null)
            {
                _fpsCounter = GetComponent<FPSCounter>();
            }
            if (_fpsCounter == null)
            {
                _fpsCounter = gameObject.AddComponent<FPSCounter>();
            }

            _fpsCounter.enabled = _preferences != null && _preferences.fpsCounter;
        }

        public void ToggleFPSCounter()
        {
            _fpsCounter.enabled = !_fpsCounter.enabled;
        }
    }
}
