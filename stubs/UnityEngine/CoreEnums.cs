// Stand-in for Unity's small engine enums (no engine here): SendMessageOptions, HideFlags, RuntimePlatform, KeyCode.
using System;

namespace UnityEngine;

public enum SendMessageOptions
{
    RequireReceiver = 0,
    DontRequireReceiver = 1,
}

[Flags]
public enum HideFlags
{
    None = 0,
    HideInHierarchy = 1,
    HideAndDontSave = 61,
}

public enum RuntimePlatform
{
    IPhonePlayer = 8,
    LinuxPlayer = 13,
}

public enum KeyCode
{
B, K, M, P, R, T, X, Y, Z,
}
