/*
 * Serializable holder for a volume and a mute flag, exposed through IAudioOption. Both are kept as
 * SakuraFloat and SakuraBool fields, so the Inspector can assign them and code can read or replace
 * them through the two properties.
 */
using UnityEngine;

namespace Sakura.Core
{
    [System.Serializable]
    public class AudioOption : IAudioOption
    {
        #region Inspector Variables

        [Header ("Runtime-Definable")]
        [SerializeField]
        private SakuraFloat _volume;

        [SerializeField]
        private SakuraBool _isMute;

        #endregion

        #region Variable Accessors

        public SakuraFloat Volume
        {
            get
            {
                return _volume;
            }
            set
            {
                _volume = value;
            }
        }

        public SakuraBool IsMute
        {
            get
            {
                return _isMute;
            }
            set
            {
                _isMute = value;
            }
        }

        #endregion
    }
}
