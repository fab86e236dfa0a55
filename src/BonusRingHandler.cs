/*
 * Holds a LevelUpRingPoolable reference and declares a serializable pairing of a transform with a
 * delay.
 */
using GarnoNo;
using UnityEngine;

public class BonusRingHandler : RGMonoBehaviour
{
    public LevelUpRingPoolable Ring;
}

[System.Serializable]
public class AnimatedTransformDetails
{
    public Transform Transform;
    public float Delay;
}
