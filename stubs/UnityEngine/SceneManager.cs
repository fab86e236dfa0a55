// Stand-in for Unity's SceneManager (no engine here): scenes are builder actions registered by name; loading destroys all but DontDestroyOnLoad objects and runs the builder.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }

        public bool isLoaded
        {
            get { return name != null; }
        }

        public bool IsValid()
        {
            return name != null;
        }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active;
        static int pendingIndex = -1;
        static AsyncOperation pendingOperation;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static int sceneCountInBuildSettings
        {
            get { return scenes.Count; }
        }

        public static int sceneCount
        {
            get { return active.name == null ? 0 : 1; }
        }

        // Stand-in only: registers (or replaces) the builder of the scene called `name`.
        public static void Register(string name, Action build)
        {
            for (int i = 0; i < scenes.Count; i++)
            {
                if (scenes[i].name == name)
                {
                    scenes[i] = (name, build);
                    return;
                }
            }
            scenes.Add((name, build));
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        static int IndexOf(string name)
        {
            for (int i = 0; i < scenes.Count; i++)
            {
                if (scenes[i].name == name)
                {
                    return i;
                }
            }
            return -1;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(IndexOf(sceneName), sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, "#" + sceneBuildIndex);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName);
        }

        static void LoadScene(int index, string label)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            if (Engine.InFrame)
            {
                pendingIndex = index;
                return;
            }
            Load(index);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(IndexOf(sceneName), sceneName);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(sceneBuildIndex, "#" + sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return LoadSceneAsync(sceneName);
        }

        static AsyncOperation LoadSceneAsync(int index, string label)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            // Done at the end of the next frame, as an async load is.
            var op = new AsyncOperation();
            op.progress = 0.9f;
            pendingIndex = index;
            pendingOperation = op;
            return op;
        }

        internal static void ProcessPending()
        {
            if (pendingIndex < 0)
            {
                return;
            }
            var op = pendingOperation;
            if (op != null && !op.allowSceneActivation)
            {
                return;
            }
            int index = pendingIndex;
            pendingIndex = -1;
            pendingOperation = null;
            Load(index);
            op?.Complete();
        }

        static void Load(int index)
        {
            var old = active;
            foreach (var go in Engine.Roots)
            {
                if (!go.dontDestroyOnLoad)
                {
                    Engine.DestroyNow(go);
                }
            }
            if (old.name != null)
            {
                sceneUnloaded?.Invoke(old);
            }
            active = new Scene { name = scenes[index].name, buildIndex = index };
            Time.LevelLoaded();
            scenes[index].build();
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        // Registrations stay (they are code); the active scene and a pending load are forgotten.
        internal static void ResetState()
        {
            active = default(Scene);
            pendingIndex = -1;
            pendingOperation = null;
        }
    }
}
