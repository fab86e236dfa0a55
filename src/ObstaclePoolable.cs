/*
 * Poolable obstacle whose pool Init and CleanUp hooks do nothing.
 */
using GarnoNo;
using UnityEngine;

public class ObstaclePoolable : PoolableObject
{
    public override void Init()
    {
    }

    public override void CleanUp()
    {
    }
}
