/*
 * Sets the start colour of the splat and trail particles, then plays the splat and pauses it 15 s
 * later so the splash stays frozen on screen.
 */
using GarnoNo;
using System.Collections;
using UnityEngine;

public class FinalSplatHandler : RGMonoBehaviour
{
    [SerializeField] private ParticleSystem splatParticle;
    [SerializeField] private ParticleSystem trailParticle;

    public void SetColor(Color color)
    {
        // The main module setters write through to the particle system, so assigning on the local
        // copy takes effect.
        var main = splatParticle.main;
        main.startColor = color;
        main = trailParticle.main;
        main.startColor = color;
    }

    public void PlaySplat()
    {
        StartCoroutine(SplatPlayRoutine());
    }

    private IEnumerator SplatPlayRoutine()
    {
        splatParticle.Play();
        yield return new WaitForSeconds(15);
        splatParticle.Pause();
    }
}
