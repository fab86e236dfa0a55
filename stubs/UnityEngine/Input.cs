// Stand-in for Unity's Input (no engine here): the mouse and keys, set by the player (Input.SetMouse, Input.PressKey); no touches.
using System.Collections.Generic;

namespace UnityEngine;

public static class Input
{
    static Vector3 mouse = Vector3.zero;
    static bool held;
    static bool down;
    static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

    public static Vector3 mousePosition
    {
        get { return mouse; }
    }

    public static bool GetMouseButtonDown(int button)
    {
        return button == 0 && down;
    }

    public static bool GetMouseButton(int button)
    {
        return button == 0 && (held || down);
    }

    public static bool GetKeyDown(KeyCode key)
    {
        return keysDown.Contains(key);
    }

    // Stand-in only: the pointer is at `position` (pixels, origin bottom-left) and held or not; a press makes this frame's down.
    public static void SetMouse(Vector3 position, bool isHeld)
    {
        mouse = position;
        if (isHeld && !held)
        {
            down = true;
        }
        held = isHeld;
    }

    // Stand-in only: the key is pressed this frame.
    public static void PressKey(KeyCode key)
    {
        keysDown.Add(key);
    }

    internal static void EndFrame()
    {
        down = false;
        keysDown.Clear();
    }

    internal static void ResetAll()
    {
        EndFrame();
        held = false;
        mouse = Vector3.zero;
    }
}
