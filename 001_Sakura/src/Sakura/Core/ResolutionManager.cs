using UnityEngine;

using System.Collections;
using System.Collections.Generic;

namespace Sakura.Core
{
    /// <summary>
    /// Builds the windowed and fullscreen resolution lists of the current display and applies the
    /// resolution and fullscreen mode selected in <see cref="VideoSettings"/>.
    /// </summary>
    public class ResolutionManager : Singleton<ResolutionManager>
    {
        #region Properties

        /// <summary>
        /// Native size of the display: the one captured by the video settings on Awake, else the
        /// screen's current resolution.
        /// </summary>
        public Vector2 NativeResolution
        {
            get
            {
                Resolution native = Singleton<GameSettingsManager>.Instance.videoSettings.displayResolution;
                if (native.width <= 0 || native.height <= 0)
                {
                    native = Screen.currentResolution;
                }
                return new Vector2(native.width, native.height);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Fills the lists from Screen.resolutions, each size once, smallest first. Fullscreen gets
        /// every size; windowed (borderless or normal) only those that fit in the native display.
        /// </summary>
        public void InitResolutions(out List<Vector2> windowed, out List<Vector2> fullscreen)
        {
            Vector2 native = NativeResolution;
            windowed = new List<Vector2>();
            fullscreen = new List<Vector2>();

            foreach (Resolution resolution in Screen.resolutions)
            {
                Vector2 size = new Vector2(resolution.width, resolution.height);
                if (!fullscreen.Contains(size))
                {
                    fullscreen.Add(size);
                }
                if (size.x <= native.x && size.y <= native.y && !windowed.Contains(size))
                {
                    windowed.Add(size);
                }
            }

            // A display that reports no modes still offers its native size.
            if (fullscreen.Count == 0)
            {
                fullscreen.Add(native);
            }
            if (windowed.Count == 0)
            {
                windowed.Add(native);
            }

            System.Comparison<Vector2> bySize = (a, b) => a.x != b.x ? a.x.CompareTo(b.x) : a.y.CompareTo(b.y);
            fullscreen.Sort(bySize);
            windowed.Sort(bySize);
        }

        /// <summary>
        /// Selects the native resolution (or the largest one that fits in it) in both lists, keeping
        /// the stored fullscreen mode. The selection happens before the first yield, so a
        /// <see cref="SetResolution"/> right after StartCoroutine already applies it; it is applied
        /// again one frame later, once the display mode change has taken effect.
        /// </summary>
        public IEnumerator StartOnNativeResolution(List<Vector2> windowed, List<Vector2> fullscreen)
        {
            VideoSettings videoSettings = Singleton<GameSettingsManager>.Instance.videoSettings;
            Vector2 native = NativeResolution;

            videoSettings.selectedWindowedResolution.LocalValue = IndexOfNative(windowed, native);
            videoSettings.selectedFullscreenResolution.LocalValue = IndexOfNative(fullscreen, native);

            yield return null;

            SetResolution();
        }

        /// <summary>
        /// Applies the resolution selected for the current mode (fullscreen or windowed) to the screen.
        /// </summary>
        public void SetResolution()
        {
            VideoSettings videoSettings = Singleton<GameSettingsManager>.Instance.videoSettings;
            bool fullscreen = videoSettings.usingFullscreen.LocalValue;
            List<Vector2> resolutions = fullscreen ? videoSettings.fullscreenResolutions : videoSettings.windowedResolutions;

            // Nothing to apply when the lists were never built (resolution settings ignored).
            if (resolutions == null || resolutions.Count == 0)
            {
                return;
            }

            int index = Mathf.Clamp(fullscreen ? videoSettings.selectedFullscreenResolution.LocalValue :
                videoSettings.selectedWindowedResolution.LocalValue, 0, resolutions.Count - 1);

            Screen.SetResolution((int)resolutions[index].x, (int)resolutions[index].y, fullscreen);
        }

        #endregion

        #region Auxiliar Methods

        /// <summary>
        /// Index of the native size in a sorted list, else of the largest size that fits in it, else 0.
        /// </summary>
        private int IndexOfNative(List<Vector2> resolutions, Vector2 native)
        {
            int index = resolutions.IndexOf(native);
            if (index >= 0)
            {
                return index;
            }

            for (int i = resolutions.Count - 1; i >= 0; i--)
            {
                if (resolutions[i].x <= native.x && resolutions[i].y <= native.y)
                {
                    return i;
                }
            }
            return 0;
        }

        #endregion
    }
}
