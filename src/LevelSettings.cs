/*
 * Defines the serialized list of per-level setups and the colors and time speed each level uses.
 */
using GarnoNo;
using UnityEngine;

/// <summary>
/// A concrete subclass of the generic list type, so it can be serialized as a field of
/// LevelSettings.
/// </summary>
[System.Serializable]
public class ReorderableLevelSetup : ReorderableList<LevelSetup>
{
}

public class LevelSettings : ScriptableObject
{
    public ReorderableLevelSetup Levels;
}

public class LevelSetup : ScriptableObject
{
    public Color BackgroundColor;
    public Color BallColor;
    public Color RoadColor;
    
    public Color TopBarColor;
    public Color TopBarColor2;

    public Color RingColor;
    
    /// <summary>
    /// Defaults to 1, normal speed, for a setup where it is left unchanged.
    /// </summary>
    public float TimeSpeed = 1f;
}
