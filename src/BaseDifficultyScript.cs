/*
 * Maps a level number to a difficulty value read from a curve.
 */
using UnityEngine;

public class BaseDifficultyScript : ScriptableObject
{
    public int StartingLevel;
    public int MaxLevel;

    public AnimationCurve ValueCurve;

    public virtual float GetValue(int currentLevel)
    {
        if (currentLevel < StartingLevel)
        {
            return 0;
        }

        // InverseLerp clamps, so levels past MaxLevel read the curve at 1. With StartingLevel 5
        // and MaxLevel 15, level 10 gives t = 0.5.
        var t = Mathf.InverseLerp(StartingLevel, MaxLevel, currentLevel);
        
        return ValueCurve.Evaluate(t);
    }
}
