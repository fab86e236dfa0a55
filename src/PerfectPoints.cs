/*
 * Perfect-hit pickup. When a live ball enters it, it plays the ball's perfect animation, reports
 * the perfect to GameManager, hides itself, shows the top-bar marker and plays a haptic pulse. A
 * dead ball is ignored, and the pickup stays active.
 */
using GarnoNo;
using GarnoNo.Haptic;
using UnityEngine;

public class PerfectPoints : RGMonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Ball")
        {
            var anim = other.GetComponent<BallAnim>();

            if(anim.IsDead)
                return;
                
            anim.BallPerfect();
            GameManager.Instance.OnPerfect();
            gameObject.SetActive(false);
            GameManager.Instance.ShowPerfectOnTopBar();

            // perfectPoints is read after OnPerfect: 1 gives a light pulse, 2 a medium one, and 3
            // or more a heavy one.
            if (GameManager.Instance.perfectPoints == 1)
            {
                RubyHapticManager.Haptic(HapticTypes.LightImpact);
            }

            if (GameManager.Instance.perfectPoints == 2)
            {
                RubyHapticManager.Haptic(HapticTypes.MediumImpact);
            }

            if (GameManager.Instance.perfectPoints >= 3)
            {
                RubyHapticManager.Haptic(HapticTypes.HeavyImpact);
            }
        }
    }
}
