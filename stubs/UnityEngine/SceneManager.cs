// Stand-in for Unity's SceneManager (no engine here): scenes are builder actions registered by name; loading destroys all but DontDestroyOnLoad objects and runs the builder.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
    static int pendingIndex = -1;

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
        int index = pendingIndex;
        pendingIndex = -1;
        Load(index);
    }

    static void Load(int index)
    {
        foreach (var go in Engine.Roots)
        {
            if (!go.dontDestroyOnLoad)
            {
                Engine.DestroyNow(go);
            }
        }
        scenes[index].build();
    }

    // Registrations stay (they are code); a pending load is forgotten.
    internal static void ResetState()
    {
        pendingIndex = -1;
    }
}
