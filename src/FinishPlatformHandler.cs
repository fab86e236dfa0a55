/*
 * Sweeps the finish platform from side to side until the player hits it, and scores how close a
 * point lands to the bullseye. Each platform gets a random period and a random starting phase, so
 * several platforms do not move in step.
 */
using UnityEngine;

public class FinishPlatformHandler : GarnoNo.RGMonoBehaviour
{
    public bool HasPlayerHit { get; set; }

    float timer = 0;
    [SerializeField] Transform platform;
    [SerializeField] Transform bullseye;
    float currentMovementTime = 0;
    [SerializeField] float movementTime = 1f;
    [SerializeField] float movementAmount = 20f;
    [SerializeField] float timeDistortionAmount = 0.1f;

    private void Start()
    {
        HasPlayerHit = false;
        currentMovementTime = Random.Range(movementTime - timeDistortionAmount, movementTime + timeDistortionAmount);
        // The random phase places the platform somewhere along its sweep on the first frame.
        timer = Random.Range(0, movementTime);
    }

    private void Update()
    {
        timer += GarnoNo.TimeManager.DeltaTime;
        // The timer keeps running after a hit, but the platform stays where it stopped.
        if (!HasPlayerHit)
        {
            // The platform sweeps from -movementAmount to +movementAmount once every
            // currentMovementTime seconds. With the defaults, it travels from -20 to 20 in 0.9 to 1.1 s.
            float timerValue = Mathf.PingPong(timer / currentMovementTime, 1);
            var x = GarnoNo.Ease.EaseInOutSine(-movementAmount, movementAmount, timerValue);
            var movementPos = platform.localPosition;
            movementPos.x = x;
            platform.localPosition = movementPos;
        }
    }

    public float DecidePoint(Vector3 point)
    {
        var maxDistance = 4f;
        var distanceToBullseye = (bullseye.position - point).magnitude;

        // Gives 0 at the bullseye, 0.5 at 2 units away, and 1 at 4 units or more.
        return Mathf.InverseLerp(0, maxDistance, distanceToBullseye);
    }
}
