// Stand-in for Unity's SceneManager (no engine here): scenes are builder actions registered by name; loading destroys all but DontDestroyOnLoad objects and runs the builder.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode
{
    Single = 0,
}

public struct Scene
{
    public string name { get; internal set; }
    public int buildIndex { get; internal set; }
}

public static class SceneManager
{
    static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
    static Scene active;
    static int pendingIndex = -1;
    static AsyncOperation pendingOperation;

    public static event Action<Scene, LoadSceneMode> sceneLoaded;
    public static event Action<Scene> sceneUnloaded;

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
