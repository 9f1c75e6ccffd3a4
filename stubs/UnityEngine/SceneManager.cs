// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built by C# builders registered by name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// LoadScene only records a registered name and mode, and LoadPending later runs Load. In
    /// Single mode Load destroys every root outside DontDestroyOnLoad, then runs the scene's
    /// builder with Engine.suspended raised and wakes all roots through Engine.Refresh. It then
    /// calls each sceneLoaded handler on its own, logging any exception. An additive load keeps the
    /// previous active scene. Reset drops the pending load, the handlers and both scene records.
    /// </summary>
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    internal sealed class SceneData
    {
        public string name;
        public bool loaded = true;
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
        public bool IsValid() => data != null;    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static (string name, LoadSceneMode mode)? pending;
        internal static SceneData active = new SceneData { name = "" };
        internal static SceneData dontDestroyOnLoad = new SceneData { name = "DontDestroyOnLoad" };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Stand-in call: the builder creates the scene's root objects with new GameObject(..).
        public static void RegisterScene(string name, Action build) => builders[name] = build;

        internal static bool IsRegistered(string name) => builders.ContainsKey(name);

        public static Scene GetActiveScene() => new Scene(active);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!IsRegistered(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pending = (sceneName, mode);
        }

        internal static void LoadPending()
        {
            if (pending is (string name, LoadSceneMode mode))
            {
                pending = null;
                Load(name, mode);
            }
        }

        // Unloads the loaded scenes (Single), builds the new one with lifecycle calls held back, as Unity deserializes
        // a whole scene before its first Awake, then wakes its objects and raises sceneLoaded.
        internal static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in Engine.roots.Where(g => g.scene != dontDestroyOnLoad).ToList())
                {
                    Engine.DestroyNow(root);
                    root.scene.loaded = false;
                }
                active.loaded = false;
            }
            var scene = new SceneData { name = name };
            SceneData previous = active;
            active = scene;
            Engine.suspended++;
            try
            {
                builders[name]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Engine.suspended--;
            }
            if (mode == LoadSceneMode.Additive)
            {
                active = previous;
            }
            foreach (GameObject root in Engine.roots.ToList())
            {
                Engine.Refresh(root);
            }
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                try
                {
                    handler(new Scene(scene), mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Reset()
        {
            pending = null;
            sceneLoaded = null;
            active = new SceneData { name = "" };
            dontDestroyOnLoad = new SceneData { name = "DontDestroyOnLoad" };
        }
    }
}
