using UnityEngine;
using UnityEngine.UI;

namespace Sakura.Core.DebugTools
{
    /// <summary>
    /// One row of the in-game console: the prefab's text shows a log.
    /// </summary>
    public class DeviceLogUI : MonoBehaviour
    {
        public Text textUI;
    }
}
