/*
 * Keeps its GameObject alive across scene loads from Awake onward.
 */
using UnityEngine;

namespace Sakura.Core.Tools
{
    public class ScenePersistentGameObject : CustomMonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
