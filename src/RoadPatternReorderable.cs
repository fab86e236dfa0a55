using UnityEngine;
using GarnoNo;

/// <summary>
/// Concrete non-generic subclass so Unity can serialize the list in the inspector.
/// </summary>
[System.Serializable]
public class RoadPatternReorderable : ReorderableList<RoadPattern>
{
    
}
