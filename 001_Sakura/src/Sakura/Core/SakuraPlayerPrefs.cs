/*
 * Stores Vector2 and Vector3 values in Unity PlayerPrefs, writing each component as its own float
 * under the caller's key plus a suffix for vector kind and axis. Each Get reads the components
 * separately, so a component that was never saved falls back to the matching part of defaultValue.
 */
using UnityEngine;

namespace Sakura.Core
{
	public static class SakuraPlayerPrefs 
	{
        #region Vector2s

        public static void SetVector2 (string key, Vector2 value)
        {
            // Key "pos" becomes "pos_V2_X" and "pos_V2_Y". The V2/V3 tag keeps a Vector2 and a
            // Vector3 saved under the same key in separate slots.
            PlayerPrefs.SetFloat (key + "_V2_X", value.x);
            PlayerPrefs.SetFloat (key + "_V2_Y", value.y);
        }

        public static Vector2 GetVector2 (string key, Vector2 defaultValue)
        {
            Vector2 result = Vector2.zero;
            result.x = PlayerPrefs.GetFloat (key + "_V2_X", defaultValue.x);
            result.y = PlayerPrefs.GetFloat (key + "_V2_Y", defaultValue.y);

            return result;
        }

        #endregion

        #region Vector3s

        public static void SetVector3 (string key, Vector3 value)
        {
            PlayerPrefs.SetFloat (key + "_V3_X", value.x);
            PlayerPrefs.SetFloat (key + "_V3_Y", value.y);
            PlayerPrefs.SetFloat (key + "_V3_Z", value.z);
        }

        public static Vector3 GetVector3 (string key, Vector3 defaultValue)
        {
            Vector3 result = Vector3.zero;
            result.x = PlayerPrefs.GetFloat (key + "_V3_X", defaultValue.x);
            result.y = PlayerPrefs.GetFloat (key + "_V3_Y", defaultValue.y);
            result.z = PlayerPrefs.GetFloat (key + "_V3_Z", defaultValue.z);

            return result;
        }

        #endregion
    }
}
