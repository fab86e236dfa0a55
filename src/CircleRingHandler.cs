/*
 * Positions a ring sideways by mapping a value from 0 to 1 linearly onto local x between -1.9 and
 * 1.9.
 */
using UnityEngine;

public class CircleRingHandler : MonoBehaviour
{
    [SerializeField] private CirclePoolable circle;

    private float maxPosX = 1.9f;
    private float posT = 0.5f;

    public CirclePoolable Circle
    {
        get { return circle; }
    }

    public float PosT
    {
        get { return posT; }
    }

    /// <summary>
    /// Example: 0.25 gives x = -0.95. The value is not clamped, so inputs outside 0 to 1 place the
    /// ring beyond that range. Returns the new x.
    /// </summary>
    public float SetPosT(float value)
    {
        posT = value;
        var pos = transform.localPosition;
        pos.x = Mathf.Lerp(-maxPosX, maxPosX, posT);
        transform.localPosition = pos;
        return pos.x;
    }
}
