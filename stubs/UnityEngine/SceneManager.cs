// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes by name, built by the host's
// registered actions; LoadScene/LoadSceneAsync take effect at the start of the next frame;
// a Single load destroys every root object not kept with DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>A handle to a loaded scene.</summary>
    public struct Scene : IEquatable<Scene>
    {
        internal readonly int handle;
        internal Scene(int handle) { this.handle = handle; }

        public bool Equals(Scene o) => handle == o.handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    }

    /// <summary>Scene loading. The host says how each scene is built with <see cref="Register"/>.</summary>
    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = -1;

        internal sealed class SceneData
        {
            public string Name;
            public int BuildIndex;
            public bool Loaded;
        }

        private static readonly List<(string name, Action build)> registered = new List<(string, Action)>();
        private static readonly Dictionary<int, SceneData> scenes = new Dictionary<int, SceneData>
        {
            [DontDestroyOnLoadHandle] = new SceneData { Name = "DontDestroyOnLoad", BuildIndex = -1, Loaded = true }
        };
        private static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending =
            new List<(string, LoadSceneMode, AsyncOperation)>();
        private static int nextHandle = 1, activeHandle, buildingHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host-facing: how the scene of that name is built (its build index is the registration order).</summary>
        public static void Register(string sceneName, Action build)
        {
            registered.RemoveAll(r => r.name == sceneName);
            registered.Add((sceneName, build));
        }

        /// <summary>The scene new root objects belong to: the one being built, else the active one.</summary>
        internal static int HandleForNewObjects => buildingHandle != 0 ? buildingHandle : activeHandle;

        /// <summary>Loads the scene at the start of the next frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            CheckRegistered(sceneName);
            pending.Add((sceneName, mode, null));
        }

        /// <summary>Loads in the background: progress reaches 0.9 after a frame; the scene is built at the
        /// next frame start once allowSceneActivation is true (loads are activated in request order).</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            CheckRegistered(sceneName);
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }

        private static void CheckRegistered(string sceneName)
        {
            if (registered.All(r => r.name != sceneName))
                throw new ArgumentException($"Scene '{sceneName}' couldn't be loaded because it has not been registered (SceneManager.Register).");
        }

        /// <summary>Called by EngineLoop at the start of each frame: performs the loads that may happen.</summary>
        internal static void ProcessPendingLoads()
        {
            while (pending.Count > 0)
            {
                var (name, mode, op) = pending[0];
                if (op != null && !op.allowSceneActivation)
                {
                    op.progress = 0.9f;
                    return;
                }
                pending.RemoveAt(0);
                Load(name, mode);
                op?.Finish();
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (int h in scenes.Where(s => s.Key != DontDestroyOnLoadHandle && s.Value.Loaded).Select(s => s.Key).ToList())
                    Unload(h);
                foreach (GameObject g in EngineLoop.RootObjects().Where(g => g.sceneHandle != DontDestroyOnLoadHandle))
                    EngineLoop.DestroyNow(g);
            }

            int handle = nextHandle++;
            scenes[handle] = new SceneData
            {
                Name = sceneName, BuildIndex = registered.FindIndex(r => r.name == sceneName), Loaded = true
            };
            if (mode == LoadSceneMode.Single || activeHandle == 0) activeHandle = handle;
            buildingHandle = handle;
            try
            {
                registered.First(r => r.name == sceneName).build();
            }
            finally
            {
                buildingHandle = 0;
            }
            sceneLoaded?.Invoke(new Scene(handle), mode);
        }

        private static void Unload(int handle)
        {
            foreach (GameObject g in EngineLoop.RootObjects().Where(g => g.sceneHandle == handle)) EngineLoop.DestroyNow(g);
            scenes[handle].Loaded = false;
            if (activeHandle == handle) activeHandle = 0;
        }

        internal static void ResetScenes()
        {
            pending.Clear();
            foreach (int h in scenes.Keys.Where(h => h != DontDestroyOnLoadHandle).ToList()) scenes.Remove(h);
            activeHandle = buildingHandle = 0;
        }
    }
}

namespace UnityEngine
{
    /// <summary>A background operation (scene loads).</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            isDone = true;
            progress = 1f;
            completed?.Invoke(this);
        }
    }
}
