/*
 * Applies the video choices that the toggle and dropdown controllers only store: it sets the
 * resolution and the vSync count, then saves the persistent and non-ID-persistent variables so the
 * choices are kept.
 */
using UnityEngine;

namespace Sakura.Core
{
    public class VideoSettingsApplyButtonController : CustomMonoBehaviour
    {
        #region Auxiliar Methods

        public void ApplyChanges()
        {
            Singleton<ResolutionManager>.Instance.SetResolution();
            QualitySettings.vSyncCount = Singleton<GameSettingsManager>.Instance.videoSettings.vSync.LocalValue;
            Singleton<SakuraVariableManager>.Instance.SavePersistentAndNonIDPersistent();
        }
        #endregion
    }
}
