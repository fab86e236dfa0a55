/*
 * Pops a set of colored splash images in around the ball's color, then shrinks them away again on
 * revive. Splash picks each image's sprite and hue, scales it up from zero after a short random
 * delay and starts its fade; Revive only tweens the same images back to zero scale.
 */
using System;
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameOverScreenSplash : RGMonoBehaviour
{
    [SerializeField] private Sprite[] PossibleSprites;

    [SerializeField] private Image[] Images;

    public void Splash()
    {
        var first = new ColorHSV(GameManager.Instance.BallColor);
        var second = first;
        
        // Hue is pushed up on one end and down on the other, so each image gets a random hue
        // inside a band around the ball color; with a rate of 0.1 and a ball hue of 0.5 the band
        // runs from 0.6 to 0.4.
        first.h += GameManager.Instance.Settings.BallSplashDropHueDistortionRate ;
        second.h -= GameManager.Instance.Settings.BallSplashDropHueDistortionRate ;

        foreach (var image in Images)
        {
            image.sprite = PossibleSprites.GetRandom();
            image.color = ColorHSV.Lerp(first, second, Random.value);
            
            image.transform.localScale = Vector3.zero;
            
            // Each image grows from zero to full size over 0.2 s after its own 0.1–0.2 s delay, so
            // the splashes land slightly out of step.
            iTween.ScaleTo(image.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack, "delay", Random.Range(0.1f, 0.2f)));
            image.GetComponent<ScreenSplash>().FadeOut();
        }
    }
    
    public void Revive()
    {
        foreach (var image in Images)
        {
            // Shrinking takes 0.8 s, four times longer than the pop-in, again with a random
            // 0.1–0.2 s delay per image.
            iTween.ScaleTo(image.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.8f, "easetype", iTween.EaseType.easeInSine, "delay", Random.Range(0.1f, 0.2f)));
        }
    }
}
