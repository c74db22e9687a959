/*
 * Inspector-editable base for transition delegates that holds the load mode, target scene and
 * duration; subclasses provide the shader, mesh, texture and obscured-screen coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Sakura.Core.SceneManagement.Transitions
{
    /// <summary>
    /// Contains generic behaviour for TransitionKit delegates that need to serialize data.
    /// </summary>
    public abstract class ATransitionKitDelegateMono : CustomMonoBehaviour, ITransitionKitDelegate
    {
        public LoadSceneMode loadSceneMode;
        public string nextSceneName = string.Empty;
        public float duration = 0.5f;

        protected bool SceneNameIsValid
        {
            get
            {
                // True for any non-empty name, including whitespace; whether such a scene exists
                // is not checked.
                return !nextSceneName.Equals(string.Empty);
            }
        }

        public abstract Shader ShaderForTransition();

        public abstract Mesh MeshForDisplay();

        public abstract Texture2D TextureForDisplay();

        public abstract IEnumerator OnScreenObscured(TransitionKit transitionKit);
    }
}
