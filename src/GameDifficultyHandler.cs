/*
 * Supplies per-level tuning values for rings, obstacles, ball speed and path curvature. Most
 * static accessors go through the singleton Instance to the serialized difficulties list. Each
 * picks the entry whose index equals a DifficultyTypes value and evaluates it at the given level;
 * some then scale or truncate the result. RingSize alone is computed from fixed level thresholds
 * instead of the list.
 */
using System.Collections.Generic;
using UnityEngine;
using GarnoNo;

public class GameDifficultyHandler : MonoSingleton<GameDifficultyHandler>
{
    [SerializeField] private ReorderableBaseDifficultyScript difficulties;

    // Use this for initialization
    private void Awake()
    {
    }

    public static float RingDifficulty(int currentLevel)
    {
        return Instance.GetDifficulty(DifficultyTypes.Ring).GetValue(currentLevel);
    }

    public static int[] ObstacleProbabilityList(int currentLevel)
    {
        // Each obstacle weight is scaled to a percentage and floored, in Obstacle0 to Obstacle4
        // order; a value of 0.257 becomes 25.
        return new int[]
        {
            Mathf.FloorToInt(Instance.GetDifficulty(DifficultyTypes.Obstacle0).GetValue(currentLevel) * 100),
            Mathf.FloorToInt(Instance.GetDifficulty(DifficultyTypes.Obstacle1).GetValue(currentLevel) * 100),
            Mathf.FloorToInt(Instance.GetDifficulty(DifficultyTypes.Obstacle2).GetValue(currentLevel) * 100),
            Mathf.FloorToInt(Instance.GetDifficulty(DifficultyTypes.Obstacle3).GetValue(currentLevel) * 100),
            Mathf.FloorToInt(Instance.GetDifficulty(DifficultyTypes.Obstacle4).GetValue(currentLevel) * 100),
        };
    }

    public static float RingMovementSpeed(int currentLevel)
    {
        return Instance.GetDifficulty(DifficultyTypes.RingMovementSpeed).GetValue(currentLevel);
    }

    public static float BallSpeed(int currentLevel)
    {
        return Instance.GetDifficulty(DifficultyTypes.BallSpeed).GetValue(currentLevel);
    }

    public static float RingMovement(int currentLevel)
    {
        return Instance.GetDifficulty(DifficultyTypes.RingMovement).GetValue(currentLevel);
    }

    public static float Curvature(int currentLevel)
    {
        return Instance.GetDifficulty(DifficultyTypes.Curvature).GetValue(currentLevel);
    }

    public static int RingsNecessary(int currentLevel)
    {
        // The cast truncates, so a curve value of 7.9 yields 7 rings.
        return (int) Instance.GetDifficulty(DifficultyTypes.RingsNecessary).GetValue(currentLevel);
    }

    private BaseDifficultyScript GetDifficulty(DifficultyTypes type)
    {
        BaseDifficultyScript difficulty = null;
        // The enum's integer value is used as the list index, so list order must follow
        // DifficultyTypes. A list shorter than that value yields null.
        if ((int) type < difficulties.List.Count)
        {
            difficulty = difficulties[(int) type];
        }

        return difficulty;
    }

    public static Vector3 RingSize(int currentLevel)
    {
        if (currentLevel < 30)
        {
            return Vector3.one * 1.5f;
        }

        if (currentLevel < 55)
        {
            // Levels below 30 keep size 1.5, and from 55 on the size is 1. The +1 shifts the ramp:
            // level 30 gives t = 1/25 and size 1.48, while level 54 already reaches t = 1 and size
            // 1.
            var t = Mathf.InverseLerp(30, 55, currentLevel + 1);

            var size = Mathf.Lerp(1.5f, 1f, t);

            return Vector3.one * size;
        }

        return Vector3.one;
    }
}
