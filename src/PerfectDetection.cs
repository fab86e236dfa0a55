/*
 * Trigger on the ball that judges each ring it passes, and does nothing once the ball is dead. A
 * ring whose sphere is still active counts as a failed perfect. The note counter is reset, the
 * break sound plays unless the game is over, and the ring is broken, recolored as missed and
 * dropped. Otherwise the ring is tweened, recolored and its passing sound plays. Bonus rings whose
 * sphere is active are forwarded to the ball controller.
 */
using GarnoNo;
using UnityEngine;

public class PerfectDetection : RGMonoBehaviour
{
    [SerializeField] 
    private BallController ballController;

    private void OnTriggerEnter(Collider other)
    {
        if (ballController.IsDead)
            return;
            
        if (other.gameObject.tag == "Ring")
        {
            var circle = other.gameObject.GetComponent<CircleRingHandler>().Circle;
            // RingPassed is called whether or not the pass turns out to be perfect.
            circle.RingPassed();

            if (circle.IsSphereActive())
            {
                GameManager.Instance.OnPerfectFail();
                // CurrentNote is static, so the reset applies to every ring.
                CirclePoolable.CurrentNote = 0;

                if (!GameManager.Instance.IsGameOver)
                {
                    SoundManager.PlaySound(AudioTypes.Break);
                }

                circle.BreakRing();
                circle.CircleChangeMatToMissed();
                circle.RingFall();
            }
            else
            {
                circle.CircleTween();
                circle.CircleChangeMat();

                CirclePoolable.PlayRingPassedSound();
            }
        }

        // This check is separate from the Ring check, so the two tags are tested independently.
        if (other.tag == "BonusRing")
        {
            var levelUpRing = other.GetComponent<BonusRingHandler>().Ring;

            if (levelUpRing.IsSphereActive())
            {
                ballController.TriggerEntered(other);
            }
        }
    }
}
