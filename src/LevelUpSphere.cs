/*
 * Handles a ball entering a bonus-ring sphere. It plays the ball's level-up animation, tells the
 * ring a bonus was collected, reports a perfect to GameManager and switches the ring to its
 * success material. It then hides the sphere, shows the perfect marker on the top bar and plays a
 * haptic pulse graded by the perfect count. When the ring is the final one, the bonus stage is
 * ended with true.
 */
using GarnoNo;
using GarnoNo.Haptic;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpSphere : RGMonoBehaviour
{
    public LevelUpRingPoolable Ring;

    private readonly string senderKey = "levelUpSphere";

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Ball")
        {
            // The ball is told whether this is the final ring.
            other.GetComponent<BallAnim>()
                .BallLevelUpSphere(Ring.IsFinalRing);
            Ring.OnBonusRingCollected();
            GameManager.Instance.OnPerfect();
            Ring.ChangeMaterialSuccess();
            // Deactivating the sphere does not stop this method, so the calls below still run in
            // the same frame.
            gameObject.SetActive(false);
            GameManager.Instance.ShowPerfectOnTopBar();

            // perfectPoints is read after OnPerfect has run. A value of 1 gives a light pulse, 2 a
            // medium one, and 3 or more a heavy one. Zero or a negative value gives no pulse.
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
               
            if (Ring.IsFinalRing)
            {
                GameManager.Instance.EndBonusStage(true);
            } 
        }
    }
}
