/*
 * Loops an attention animation on a market item image. After a 1.3 s delay the image scales up to
 * 1.08, swings about Z between -angle and +angle, then scales back to 1 and starts again. iTween
 * drives both scale steps and calls back into this component by method name. Update drives the
 * swing while hasRotateAnimStarted is set. StopAnimation cancels the tweens and resets rotation
 * and scale.
 */
using GarnoNo;
using UnityEngine;

public class MarketBallItemImageController : RGMonoBehaviour
{
    private bool hasRotateAnimStarted = false;
    
    int repeatCount = 0;

    [SerializeField]
    private float speed = 2f;

    [SerializeField]
    private float angle = 10f;

    [SerializeField]
    private float repeatLimit = 4f;
    
    float t = 0.5f;

    private int direction = 1;
    
    public void StartAnimation()
    {
        // t = 0.5 gives z = 0, so each swing cycle starts upright.
        t = 0.5f;
        repeatCount = 0;
        // Cancels any running scale tween and resets the transform before the new scale-up is
        // queued under the same name.
        StopAnimation();
        iTween.ScaleTo(gameObject, iTween.Hash("name", "ScaleAnimation", "delay", 1.3f, "scale", Vector3.one * 1.08f, "time", 0.15f, "easetype", iTween.EaseType.easeInSine, "oncomplete", "OnScaleUpAnimComplete"));
    }

    private void OnScaleUpAnimComplete()
    {
        hasRotateAnimStarted = true;
    }
    
    private void Update()
    {
        if (hasRotateAnimStarted)
        {
            // t moves speed units per second. With the default of 2, one sweep from -angle to
            // +angle takes half a second.
            t += Time.deltaTime * speed * direction;

            var z = Mathf.Lerp(-angle, angle, t);
            transform.localRotation = Quaternion.Euler(0f, 0f, z);

            if (t >= 1f)
            {
                t = 1f;
                // Only arrivals at +angle are counted, so repeatCount goes up once per full
                // back-and-forth.
                repeatCount++;
                direction *= -1;
            }
            else if (t <= 0f)
            {
                t = 0f;
                direction *= -1;
            }

            // Stops once the count exceeds repeatLimit and t is within 0.1 of the middle. With the
            // default limit of 4, this happens after the fifth arrival at +angle, on the way back
            // through upright.
            if (repeatCount > repeatLimit && Mathf.Abs(t - 0.5f) < 0.1f)
            {
                hasRotateAnimStarted = false;
                OnGiftAnimComplete();
            }
        }
    }

    private void OnGiftAnimComplete()
    {
        gameObject.transform.rotation = Quaternion.identity;
        iTween.ScaleTo(gameObject, iTween.Hash("name", "ScaleAnimation", "scale", Vector3.one, "time", 0.15f, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "OnScaleDownAnimComplete"));
    }

    private void OnScaleDownAnimComplete()
    {
        StartAnimation();
    }

    public void StopAnimation()
    {
        hasRotateAnimStarted = false;
        iTween.StopByName(gameObject, "GiftRotationTween");
        iTween.StopByName(gameObject, "ScaleAnimation");
        gameObject.transform.rotation = Quaternion.identity;
        gameObject.transform.localScale = Vector3.one;
    }
}
