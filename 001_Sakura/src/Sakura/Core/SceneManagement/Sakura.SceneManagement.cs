using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Sakura.Core.SceneManagement
{
    /// <summary>
    /// Put SceneManager.LoadScene in menu action since the scene manager from unity is a little bit optimized with
    /// simplicity. So if we need some operation before the next scene loaded and detect this scene was loaded, listen
    /// this static class instead.
    /// </summary>
    public static class SakuraSceneManager
    {
        public class NewSceneWasLoadedEventArgs : EventArgs
        {
            public readonly string               sceneName;
            public readonly LoadSceneMode        loadSceneMode;

            public NewSceneWasLoadedEventArgs(string sceneName, LoadSceneMode loadSceneMode)
            {
                this.sceneName     = sceneName;
                this.loadSceneMode = loadSceneMode;
            }
        }

        public static event EventHandler<NewSceneWasLoadedEventArgs> NewSceneHasBeenLoaded;

        public static void OnNewSceneLoaded(string sceneName, LoadSceneMode loadSceneMode)
        {
            // With no subscribers the event field is null, so the check avoids a null reference.
            if (NewSceneHasBeenLoaded != null)
            {
                // Guard for null reference and invoke if it does not.
                NewSceneHasBeenLoaded(null, new NewSceneWasLoadedEventArgs(sceneName, loadSceneMode));
            }
        }

        public static void LoadScene(string sceneName, LoadSceneMode loadSceneMode)
        {
            // Listeners run before the load starts, so they still see the old scene and can act on
            // it first.
            OnNewSceneLoaded(sceneName, loadSceneMode);
            SceneManager.LoadScene(sceneName, loadSceneMode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode loadSceneMode,
            bool enableAfterLoaded = false)
        {
            AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(sceneName, loadSceneMode);
            // With false, the load stops near completion and the scene is not activated until the
            // caller sets allowSceneActivation to true; no event is raised on this path.
            asyncOperation.allowSceneActivation = enableAfterLoaded;
            // If you've set enableAfterLoaded to false, you must add or invoke : allowSceneActivation = true,
            // in your function to enable the next scene.
            return asyncOperation;
        }
    }
}
