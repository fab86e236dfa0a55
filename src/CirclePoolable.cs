/*
 * Drives one pooled ring: it resets on Init and CleanUp, plays scale and material effects when
 * passed, and sweeps back and forth sideways through its CircleRingHandler. Its shatter effect
 * swaps the solid torus for separate piece renderers that fly outward and can then fall. Passing
 * sounds share a static note index that climbs a pitch table across all rings and is held at the
 * last entry once reached.
 */
using System.Collections;
using GarnoNo;
using UnityEngine;
using Random = UnityEngine.Random;

public class CirclePoolable : PoolableObject
{
    public GameObject Torus;

    [SerializeField] private PerfectPoints sphere;
    [SerializeField] private Material perfCircleMat;

    [SerializeField] private Material missedCircleMat;

    [SerializeField] private MeshRenderer torusRenderer;

    [SerializeField] private Material circleMat;

    [SerializeField] private MeshRenderer sphereRenderer;

    [SerializeField] private CircleRingHandler circleRingHandler;
    /// <summary>
    /// Fragment renderers. Awake sizes the target array to match, so the length must not change
    /// after Awake.
    /// </summary>
    [SerializeField] private MeshRenderer[] pieces;

    private Vector3[] shatteredPieceTargetPositions;

    public static int CurrentNote = 0;

    public CircleRingHandler CircleRingHandler
    {
        get { return circleRingHandler; }
    }

    private float bnsRngShatterAmount
    {
        get { return MonoSingleton<GameManager>.Instance.Settings.BnsRngShatterAmount; }
    }

    private void Awake()
    {
        shatteredPieceTargetPositions = new Vector3[pieces.Length];
    }

    /// <summary>
    /// Offsets added to 1 for each ring passed, giving pitches from 1.0 up to 2.4.
    /// </summary>
    public static float[] MajorScalePitches = new float[]
    {
        0, .1f, .2f, .3f, .4f, .5f, .6f, .7f, .8f, .9f, 1, 1.1f, 1.2f, 1.3f, 1.4f
    };

    /// <summary>
    /// Moves the fragments back to the ring centre and hides them, then shows the torus and sphere
    /// again and restores shadows, undoing an earlier BreakRing.
    /// </summary>
    public override void Init()
    {
        transform.localScale = Vector3.one;
        Torus.transform.localScale = Vector3.one;

        torusRenderer.enabled = true;

        foreach (var piece in pieces)
        {
            piece.transform.localPosition = Vector3.zero;
            piece.enabled = false;
        }

        {
            sphere.gameObject.SetActive(true);
            sphereRenderer.sharedMaterial = perfCircleMat;
        }

        StopCoroutine("TurnOffShadows");
        torusRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
    }

    public override void CleanUp()
    {
        Torus.SetActive(true);
        gameObject.transform.localScale = Vector3.one;
        Torus.transform.localScale = Vector3.one;
        torusRenderer.sharedMaterial = circleMat;
        // Stops the sweep, fall and break coroutines so a reused ring does not keep moving.
        StopAllCoroutines();
    }

    public bool IsSphereActive()
    {
        return sphere.gameObject.activeSelf;
    }
    public void CircleTween()
    {
        // Grows to 1.3 times the current scale over 0.25 seconds.
        iTween.ScaleTo(gameObject,
            iTween.Hash("name", "CircleTween", "scale", transform.localScale * 1.3f, "easetype",
                iTween.EaseType.easeOutExpo, "time", 0.25f));
    }

    public void CircleChangeMat()
    {
        torusRenderer.sharedMaterial = perfCircleMat;
    }

    public void CircleChangeMatToMissed()
    {
        for (var i = 0; i < pieces.Length; i++)
        {
            pieces[i].GetComponent<MeshRenderer>().sharedMaterial = missedCircleMat;
        }
    }

    public void RingPassed()
    {
        StartCoroutine(TurnOffTorus());
    }

    public static void PlayRingPassedSound()
    {
        // Example: the third pass plays at pitch 1.2. From the fifteenth pass on, every pass plays
        // at 2.4, because the index is held at the last entry.
        SoundManager.PlaySound(AudioTypes.RingPass, 1 + MajorScalePitches[CurrentNote]);

        CurrentNote++;
        if (CurrentNote == MajorScalePitches.Length)
        {
            CurrentNote = MajorScalePitches.Length - 1;
        }
    }

    private IEnumerator TurnOffTorus()
    {
        yield return new WaitForSeconds(1);
        Torus.SetActive(false);
    }

    public void StartMoving()
    {
        StartCoroutine(MovementRoutine());
    }

    IEnumerator MovementRoutine()
    {
        yield return new WaitForSeconds(0.1f);
        // The sweep duration is random between 5 and the level's movement value. The timer starts
        // at the ring's current PosT, so the sweep begins where the ring already is.
        float sweepTime = Random.Range(5f,
            GameDifficultyHandler.RingMovementSpeed(MonoSingleton<GameManager>.Instance.CurrentLevelNumber));
        float timer = Mathf.Lerp(0f, sweepTime, circleRingHandler.PosT);
        int direction = Random.value < 0.5f ? 1 : -1;

        while (true)
        {
            // The timer ping-pongs between 0 and sweepTime, reversing at each end, and its
            // fraction becomes PosT. With sweepTime 6 and timer 3, the ring sits at the centre.
            timer += TimeManager.DeltaTime * direction;
            if (timer < 0)
            {
                timer = 0;
                direction = 1;
            }

            if (timer > sweepTime)
            {
                timer = sweepTime;
                direction = -1;
            }

            circleRingHandler.SetPosT(Mathf.InverseLerp(0, sweepTime, timer));
            yield return null;
        }
    }

    public void BreakRing()
    {
        torusRenderer.enabled = false;

        for (var i = 0; i < pieces.Length; i++)
        {
            // Each piece gets a random target inside a sphere around its current position, with a
            // radius of three times the settings' shatter amount.
            shatteredPieceTargetPositions[i] =
                pieces[i].transform.position + (Random.insideUnitSphere * bnsRngShatterAmount * 3);
            pieces[i].enabled = true;
        }

        StartCoroutine(RingBreakRoutine());
        // The torus object is deactivated one second later.
        StartCoroutine(TurnOffTorus());
    }

    public void RingFall()
    {
        StartCoroutine(RingFallRoutine());
    }

    /// <summary>
    /// For two seconds each piece drops by a speed that grows by 0.007 units every frame, so how
    /// far the pieces fall depends on frame rate.
    /// </summary>
    private IEnumerator RingFallRoutine()
    {
        float gravity = 0.007f;
        float velocity = 0;
        float animTime = 2;
        while (animTime > 0)
        {
            animTime -= Time.deltaTime;
            velocity += gravity;
            foreach (var piece in pieces)
            {
                piece.transform.Translate(0, -velocity, 0);
            }

            yield return null;
        }
    }


    /// <summary>
    /// Runs for 0.2 seconds, easing each piece from its current position toward its target. The
    /// start point is updated every frame, so pieces slow down as they approach.
    /// </summary>
    private IEnumerator RingBreakRoutine()
    {
        float animTime = 0.2f;
        float t = 0;

        float animSpeed = 1.2f;
        while (animTime > 0)
        {
            animTime -= Time.deltaTime;
            t += Time.deltaTime;

            for (var i = 0; i < pieces.Length; i++)
            {
                pieces[i].transform.position = Ease.EaseOutSine(pieces[i].transform.position,
                    shatteredPieceTargetPositions[i], t * animSpeed);
            }

            yield return null;
        }

        yield return null;
    }
}
