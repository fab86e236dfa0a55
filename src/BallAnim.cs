/*
 * Poses the ball mesh each frame from the normalized times BallController writes into BounceAnimT
 * and LeapAnimT, using the leap curves while IsLeaping is set and the bounce curves otherwise.
 * While bouncing it reports one landing per cycle back to the controller, which uses that moment
 * to start or resume movement. Trigger contacts go to the controller only while the ball is alive.
 */
using UnityEngine;
using GarnoNo;
using GarnoNo.Haptic;
public class BallAnim : RGMonoBehaviour
{
    [SerializeField, Header("Bouncing Curves")]
    private AnimationCurve ballY;
    [SerializeField]
    private AnimationCurve ballScaleX;
    [SerializeField]
    private AnimationCurve ballScaleY;
    [SerializeField]
    private float scaleSetting;

    /// <summary>
    /// BallController writes this every frame as a phase wrapped with Mathf.Repeat, so the curves
    /// are only sampled from 0 to 1.
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float BounceAnimT;

    [SerializeField, Header("Leaping Curves")]
    private AnimationCurve leapBallY;
    [SerializeField]
    private AnimationCurve leapBallScaleX;
    [SerializeField]
    private AnimationCurve leapBallScaleY;
    public bool IsLeaping;
    [SerializeField]
    private float leapScaleSetting;

    [Range(0.0f, 1.0f)]
    public float LeapAnimT;

    [SerializeField, Space(10f)]
    private BallController ball;

    private bool hasBounced = false;

    public bool IsDead { get { return ball.IsDead; } }

    public void OnBallBounce()
    {
        ball.OnBallBounce();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (ball.IsDead)
            return;

        ball.TriggerEntered(other);
    }

    void Update()
    {
        if (IsLeaping)
            HandleLeaping();
        else
            HandleBouncing();
    }

    /// <summary>
    /// Scale x and y are curve values times leapScaleSetting, z is fixed at 0.33 of the setting,
    /// and the whole vector is tripled: curve values of 1 and a setting of 1 give (3, 3, 0.99).
    /// </summary>
    void HandleLeaping()
    {
        Vector3 pos = transform.localPosition;
        pos.y = leapBallY.Evaluate(LeapAnimT);
        transform.localPosition = pos;

        Vector3 scale = transform.localScale;
        scale.x = leapBallScaleX.Evaluate(LeapAnimT) * leapScaleSetting;
        scale.y = leapBallScaleY.Evaluate(LeapAnimT) * leapScaleSetting;
        scale.z = 0.33f * leapScaleSetting;
        transform.localScale = scale * 3;
    }

    void HandleBouncing()
    {
        Vector3 pos = transform.localPosition;
        // The bounce height is doubled, while the leap height is used exactly as its curve gives
        // it.
        pos.y = ballY.Evaluate(BounceAnimT) * 2;
        
        transform.localPosition = pos;

        Vector3 scale = transform.localScale;
        scale.x = ballScaleX.Evaluate(BounceAnimT) * scaleSetting;
        scale.y = ballScaleY.Evaluate(BounceAnimT) * scaleSetting;
        scale.z = 0.33f * scaleSetting;
        transform.localScale = scale * 3;

        // The bounce fires once per cycle while BounceAnimT is in the window from 0.06 to 0.14.
        // hasBounced stops it firing again on later frames in that window, and leaving the window
        // re-arms it.
        if (Mathf.Abs(BounceAnimT - 0.1f) < 0.04f)
        {
            if (!hasBounced)
            {
                OnBallBounce();
                RubyHapticManager.Haptic(HapticTypes.LightImpact, false);
                hasBounced = true;
            }
        }
        else
        {
            hasBounced = false;
        }
    }

    public void ChangeColor(Color color)
    {
        // Writing sharedMaterial recolours every renderer that uses this material, not only this
        // ball.
        meshRenderer.sharedMaterial.color = color;
    }

    public void BallPop()
    {
        meshRenderer.enabled = false;
    }

    public void BallRevive()
    {
        meshRenderer.enabled = true;
    }

    public void BallPerfect()
    {
        ball.PerfectParticleSplash(false, false);
    }

    public void BallLevelUpSphere(bool isFinal)
    {
        ball.PerfectParticleSplash(true,isFinal);
    }
}
