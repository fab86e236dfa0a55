/*
 * Moves the ball along the current level's path on a timer and lets horizontal drags shift a
 * side-control child within a clamped range. MovementRoutine waits for a level, bounces in place
 * until the game starts and BallAnim reports a landing, then maps elapsed time to path progress.
 * It also handles death and continue by rewinding to an earlier bounce, and at the midpoint it
 * spawns either a finish line or bonus rings. When the path ends it calls GameManager.LevelUp.
 * LevelUp here runs the leap, the optional bonus run and the descent, which lands either on the
 * next segment or on the finish target. isFinalSplatInProgress, set during movement, picks which
 * branch those later routines take.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GarnoNo;
using GarnoNo.Haptic;

public class BallController : RGMonoBehaviour
{
    public CameraFollow mainCam;

    [SerializeField]
    private Transform ballSideControl;
    [SerializeField]
    private Transform cameraPoint;

    /// <summary>
    /// Bound for ballSideControl's local x, applied in both directions by MoveAsideBall.
    /// </summary>
    public float SideLimit = 5;
    public float SideForce = 10;

    [Range(0.05f, 1)]
    public float MovementTime = 1;

    /// <summary>
    /// Path nodes covered per second of scaled time; a value of zero makes levelFinishTime
    /// infinite, and then the movement loop never ends.
    /// </summary>
    public int BonesPerSecond = 1;

    public Vector3 Offset;

    private int boneIndex;

    [SerializeField]
    private ParticleSystem ballSplashParticle;
    [SerializeField]
    private ParticleSystem ballDropParticle;
    [SerializeField]
    private ParticleSystem ballPopParticle;
    [SerializeField]
    private ParticleSystem perfectSplashParticle;
    [SerializeField]
    private ParticleSystem perfectTextParticle;
    [SerializeField]
    private ParticleSystem bonusRingParticle;
    [SerializeField]
    private ParticleSystem finalBonusRingParticle;
    [SerializeField]
    private ParticleSystem ballReviveParticle;
    [SerializeField]
    private ParticleSystem ballRevivalPopParticle;

    [SerializeField]
    private BallAnim ballAnim;
     
    [SerializeField]
    private ParticleSystem ballTrailSplashParticle;
    [SerializeField]
    private ParticleSystem ballTrailParticle;

    [SerializeField]
    private Material ballMat;

    [SerializeField]
    private TMPro.TextMeshProUGUI perfectText;
    [SerializeField]
    private TMPro.TextMeshProUGUI perfectPointText;

    public Color BallColor = Color.white;

    public bool IsDead { get; private set; }

    private bool isReadyToStart = false;
    private bool isReadyToContinue = false;

    /// <summary>
    /// Seconds of scaled time needed to cross the path: 120 nodes at 4 per second gives 30.
    /// </summary>
    private float levelFinishTime(int totalBones)
    {
        return (float)totalBones / BonesPerSecond;
    }

    public float levelUpFinishTime(int totalNodes)
    {
        return (float)totalNodes / MonoSingleton<GameManager>.Instance.Settings.LevelUpNodesPerSecond;
    }

    bool isFinalSplatInProgress = false;
    bool isInFinalLeap = false;

    [SerializeField]
    private FinalSplatHandler finalSplat;

    [SerializeField]
    private MeshRenderer ballMeshRenderer;

    bool isBallSplat = false;

    private bool isBonusInProgress { get { return MonoSingleton<GameManager>.Instance.IsBonusInProgress; } }

    FinishPlatformHandler finishPlatform;

    /// <summary>
    /// Levels numbered below 3 always count as final, so they end at a finish line instead of a
    /// bonus stage.
    /// </summary>
    private bool isFinalSegment {  get { return MonoSingleton<GameManager>.Instance.IsLevelCompleted || MonoSingleton<GameManager>.Instance.CurrentLevelNumber < 3; } }


    private void Start()
    {
        
       StartBallMovement();
    }

    public void StartBallMovement()
    {
        StartCoroutine(MovementRoutine());
    }

    private void Update()
    {
        MoveAsideBall();
    }

    [SerializeField]
    private MeshFilter ballMesh;
    public void UpdateBallMesh(Mesh mesh)
    {
        ballMesh.sharedMesh = mesh;
    }

    public void GameStarted()
    {
        // The camera point's local z is -6 during play and -9 after GameEnded, which pulls the
        // view back while a revived ball waits to continue.
        var localPos = cameraPoint.localPosition;
        localPos.z = -6f;
        cameraPoint.localPosition = localPos;
    }

    public void GameEnded()
    {
        var localPos = cameraPoint.localPosition;
        localPos.z = -9f;
        cameraPoint.localPosition = localPos;
    }
    /// <summary>
    /// Set by UseContinue and consumed by MovementRoutine, which waits on it after a death.
    /// </summary>
    bool isContinueUsed = false;

    IEnumerator MovementRoutine()
    {
        float deathMovementMultiplier = 1.0f;
        float deathAnimTime = 1.0f;
        float deathTimer = 0.0f;

        // The path only exists once RoadFactory has built a level, so every later step waits here
        // first.
        while(MonoSingleton<RoadFactory>.Instance.CurrentLevel == null)
        {
            yield return null;
        }

        // The cast to Vector3 gives the offset a w of 0 in the matrix product, so it is rotated
        // and scaled into world space but never translated.
        transform.position = MonoSingleton<RoadFactory>.Instance.CurrentLevel.MovementPath[0].position
            + (Vector3)(transform.localToWorldMatrix * Offset);

        float timerStartAnim = 0;
        // Scales every timer below, so harder levels bounce and travel faster for the same path
        // length.
        float difficultyMultiplier = GameDifficultyHandler.BallSpeed(MonoSingleton<GameManager>.Instance.CurrentLevelNumber);

        // Both flags are needed: isReadyToStart is only set by OnBallBounce after the game has
        // started, so travel begins exactly at a landing.
        while (!MonoSingleton<GameManager>.Instance.IsGameStarted || !isReadyToStart)
        {
            timerStartAnim += TimeManager.DeltaTime * difficultyMultiplier;
            ballAnim.BounceAnimT = Mathf.Repeat(timerStartAnim * MonoSingleton<GameManager>.Instance.Settings.BallJumpAnimSpeed, 1);
            yield return null;
        }

        MovementPath path = new MovementPath();
        path.PathNodes = MonoSingleton<RoadFactory>.Instance.CurrentLevel.MovementPath;

        // The timer is seeded so that timer times BallJumpAnimSpeed equals the current bounce
        // phase, which keeps the bounce smooth when travel starts: a phase of 0.1 at speed 2 gives
        // a timer of 0.05.
        float timer = ballAnim.BounceAnimT / MonoSingleton<GameManager>.Instance.Settings.BallJumpAnimSpeed;

        GameStarted();

        bool isNextSectionDecided = false;

        // A short final level places its finish line up front; a short level that leads to a bonus
        // stage still gets its rings from the midpoint decision.
        if(MonoSingleton<RoadFactory>.Instance.CurrentLevel.IsShort)
        {
            // Marking the section as decided also stops the midpoint check below from spawning a
            // second finish line or any rings.
            isNextSectionDecided = isFinalSegment;
            isFinalSplatInProgress = isFinalSegment;
            if (isFinalSegment)
            {
                finishPlatform = MonoSingleton<RoadFactory>.Instance.GenerateFinishLine(path.Evaluate(1));
            }
        }

        while (timer < levelFinishTime(path.PathPositionNodes.Count))
        {
            // deathMovementMultiplier slows travel to a stop during the death animation without
            // stopping the timer loop.
            timer += TimeManager.DeltaTime * deathMovementMultiplier * difficultyMultiplier;

            #region DeathHandling

            if (IsDead)
            {
                deathTimer += TimeManager.DeltaTime;

                if (deathTimer < deathAnimTime)
                {
                    // Over the one-second death animation, travel speed falls linearly from 1 to
                    // 0; half a second in, it is 0.5.
                    deathMovementMultiplier = Mathf.Lerp(1, 0, deathTimer / deathAnimTime);
                }
                else
                {
                    float targetAnimT = Mathf.Repeat(timer * MonoSingleton<GameManager>.Instance.Settings.BallJumpAnimSpeed, 1);

                    // The coroutine stays paused here until UseContinue is called.
                    yield return new WaitUntil(() => isContinueUsed);

                    isContinueUsed = false;

                    IsDead = false;
                    
                    GameEnded();

                    deathMovementMultiplier = 1;
                    deathTimer = 0;

                    // The revived ball starts centred sideways.
                    var ballSideControlPos = ballSideControl.localPosition;
                    ballSideControlPos.x = 0;
                    ballSideControl.localPosition = ballSideControlPos;

                    float finishTime = levelFinishTime(path.PathPositionNodes.Count);

                    float currentT = timer / finishTime;

                    // GetPreviousBouncePoint's result is used as normalized progress, so it is
                    // multiplied back into seconds: with a 30-second path and a result of 0.4, the
                    // timer becomes 12.
                    timer = path.GetPreviousBouncePoint(currentT, 2, BonesPerSecond) * finishTime;

                    timerStartAnim = 0f;
                    float newT = timer / finishTime;

                    Transform posTarget = path.Evaluate(newT);

                    transform.position = posTarget.position
                        + (Vector3)(transform.localToWorldMatrix * Offset);

                    transform.rotation = posTarget.rotation;
                    transform.localScale = posTarget.localScale;

                    // Gravity is pointed along the ball's current down, so physics objects fall
                    // relative to the curved path and not world down; the same is done after every
                    // path step.
                    Physics.gravity = transform.up * -9.81f;

                    // This is cleared before the revive animation, so only a landing after the
                    // continue has started counts.
                    isReadyToContinue = false;

                    SoundManager.PlaySound(AudioTypes.TimeNormal, 0.8f);

                    yield return BallReviveAnimationRoutine();

                    SoundManager.PlaySound(AudioTypes.TargetSplat, 1.3f);

                    ballAnim.BallRevive();

                    // This repeats the start-up idle bounce: movement resumes only once the
                    // continue has started and the ball has landed again.
                    while (!MonoSingleton<GameManager>.Instance.IsContinueStarted || !isReadyToContinue)
                    {
                        timerStartAnim += TimeManager.DeltaTime * difficultyMultiplier;
                        ballAnim.BounceAnimT = Mathf.Repeat(timerStartAnim * MonoSingleton<GameManager>.Instance.Settings.BallJumpAnimSpeed, 1);
                        yield return null;
                    }

                    GameStarted();
                }
            }
            #endregion

            ballAnim.BounceAnimT = Mathf.Repeat(timer * MonoSingleton<GameManager>.Instance.Settings.BallJumpAnimSpeed, 1);

            // Finish time is recomputed each frame from the node count, so t runs from near 0 up
            // to 1 across the path.
            float t = timer / levelFinishTime(path.PathPositionNodes.Count);

            // This runs once, the first time progress passes halfway, so the finish line or rings
            // exist well before the ball arrives.
            if (!isNextSectionDecided && t > 0.5f)
            {
                isNextSectionDecided = true;
                isFinalSplatInProgress = isFinalSegment;
                if (isFinalSegment)
                {
                    finishPlatform = MonoSingleton<RoadFactory>.Instance.GenerateFinishLine(path.Evaluate(1));
                }
                else
                {
                    Transform pathNodeFinal = path.Evaluate(1);
                    // The rings sit above and ahead of the path's end, at the same height and
                    // distance AscentionRoutine uses for the top of its leap.
                    Vector3 targetPosition = pathNodeFinal.position
                        + pathNodeFinal.up * MonoSingleton<GameManager>.Instance.Settings.BonusStageHeight
                        + pathNodeFinal.forward * MonoSingleton<GameManager>.Instance.Settings.BonusStageLeapDistance;
                    MonoSingleton<RoadFactory>.Instance.GenerateBonusRings(targetPosition, pathNodeFinal.rotation);
                }
            }

            Transform target = path.Evaluate(t);

            transform.position = target.position
                + (Vector3)(transform.localToWorldMatrix * Offset);

            transform.rotation = target.rotation;
            transform.localScale = target.localScale;

            Physics.gravity = transform.up * -9.81f;
            yield return null;
        }

        // This is reached only once the timer has covered the whole path, including any time added
        // back after a death rewind.
        MonoSingleton<GameManager>.Instance.LevelUp();
    }

    IEnumerator BallReviveAnimationRoutine()
    {
        ballReviveParticle.Play();

        yield return new WaitForSeconds(1.5f);
    }

    public void UseContinue()
    {
        isContinueUsed = true;
    }

    void DecideNextSection()
    {

    }

    public void LevelUp()
    {
        StartCoroutine(SegmentTransitionRoutine());
    }

    void PlayLongJumpSound()
    {
        SoundManager.PlaySound(AudioTypes.LongJump, 0.9f);
    }

    /// <summary>
    /// The order matters: the ascent always runs first. The final branch then drops onto the finish
    /// target, flags the hit and advances the level. The bonus branch flies through the rings until
    /// the bonus stage ends, then builds the next segment from the ball's current transform before
    /// dropping onto it.
    /// </summary>
    IEnumerator SegmentTransitionRoutine()
    {
        // The long-jump sound is delayed by 0.35 seconds.
        Invoke("PlayLongJumpSound", 0.35f);

        CirclePoolable.CurrentNote = 0;
        yield return AscentionRoutine();

        if (isFinalSplatInProgress)
        {
            yield return DescentionRoutine();

            finishPlatform.HasPlayerHit = true;

            MonoSingleton<GameManager>.Instance.NextLevel();
        }
        else
        {
            yield return BonusRingsRoutine();

            MonoSingleton<RoadFactory>.Instance.SegmentStarted();
            MonoSingleton<RoadFactory>.Instance.GenerateSegment(transform, isFinalSegment);

            yield return DescentionRoutine();
            MonoSingleton<GameManager>.Instance.NextSegment();
            CirclePoolable.CurrentNote = 0;
        }
    }

    IEnumerator AscentionRoutine()
    {
        // isInFinalLeap is never cleared here and it stops MoveAsideBall, so sideways control
        // stays off for the rest of the final leap.
        if (isFinalSplatInProgress)
        {
            isInFinalLeap = true;
        }
        else
        {
            MonoSingleton<GameManager>.Instance.PlaySpeedParticles();
        }

        float timer = 0;

        // The first 0.25 seconds only play the leap squash curves; the ball does not move until
        // they finish.
        ballAnim.IsLeaping = true;
        ballAnim.LeapAnimT = 0;

        float leapAnimTime = 0.25f;

        while (timer < leapAnimTime)
        {
            timer += TimeManager.DeltaTime;

            ballAnim.LeapAnimT = Mathf.Lerp(0, 1, timer / leapAnimTime);
            yield return null;
        }

        timer = 0;

        ballAnim.IsLeaping = false;
        ballAnim.BounceAnimT = 0;

        float bonusStageHeight = MonoSingleton<GameManager>.Instance.Settings.BonusStageHeight;
        Vector3 currentPoint = transform.position;

        // topPoint is computed but not used; the loop below rebuilds the same displacement from
        // currentPoint every frame.
        Vector3 topPoint = transform.position
            + transform.up * bonusStageHeight
            + transform.forward * MonoSingleton<GameManager>.Instance.Settings.BonusStageLeapDistance;


        timer = 0;

        float leapTime = MonoSingleton<GameManager>.Instance.Settings.BonusAscentionTime;
        if (isFinalSplatInProgress)
        {
            // The final leap is shortened in time by the same factor of 0.5 times
            // FinalTargetDistanceScale that scales its height and distance, and the camera point
            // is unparented so the camera stays behind while the ball flies off.
            leapTime *= 0.5f * MonoSingleton<GameManager>.Instance.Settings.FinalTargetDistanceScale;
            cameraPoint.SetParent(null, true);
        }

        ballTrailParticle.Play();

        while (timer < leapTime)
        {
            if (isFinalSplatInProgress)
            {
                // Global time slows from 1 to 0.15 over the first 80% of the leap and stays at
                // 0.15 after that; with a leapTime of 1, it reaches 0.15 at 0.8 seconds.
                Time.timeScale = Mathf.Lerp(1f, 0.15f, timer / (leapTime*0.8f));
            }

            timer += TimeManager.DeltaTime;

            float t = timer / leapTime;

            if (!isFinalSplatInProgress)
            {
                // Fog moves from the maximum settings towards the minimum as the ball rises, since
                // t rises from 0 to 1.
                HandleFog(1 - t);

                // Height uses an ease-out and forward distance is linear, giving an arc that
                // levels off at the top.
                transform.position = currentPoint
                    + Ease.EaseOutSine(Vector3.zero, transform.up * bonusStageHeight, t)
                    + Vector3.Lerp(Vector3.zero, transform.forward * MonoSingleton<GameManager>.Instance.Settings.BonusStageLeapDistance, t);
            }
            else
            {
                transform.position = currentPoint
                    + Ease.EaseOutSine(Vector3.zero,
                        transform.up *
                        bonusStageHeight * 
                        MonoSingleton<GameManager>.Instance.Settings.FinalTargetDistanceScale*0.5f,
                        t)
                    + Vector3.Lerp(Vector3.zero,
                        transform.forward * 
                        MonoSingleton<GameManager>.Instance.Settings.BonusStageLeapDistance * 
                        MonoSingleton<GameManager>.Instance.Settings.FinalTargetDistanceScale*0.5f, 
                        t);
            }

            yield return null;
        }

        if (!isFinalSplatInProgress)
        {
            HandleFog(0);
        }
        

        // The bonus stage is started in both branches, including the final leap.
        MonoSingleton<GameManager>.Instance.StartBonusStage();
    }

    IEnumerator BonusRingsRoutine()
    {

        mainCam.IncreaseFOV();

        float bonusSpeed = MonoSingleton<GameManager>.Instance.Settings.BonusStageMovementSpeed;

        // The ball flies straight ahead at a constant speed until GameManager reports that the
        // bonus has ended, for example after TriggerEntered hits a bonus ring.
        while (isBonusInProgress)
        {
            transform.position += transform.forward * TimeManager.DeltaTime * bonusSpeed;
            yield return null;
        }
    }

    IEnumerator DescentionRoutine()
    {
        if (!isFinalSplatInProgress)
        {
            mainCam.DecreaseFOV();
        }
        
        Vector3 currentPoint = transform.position;

        float timer = 0;

        float dropTime = MonoSingleton<GameManager>.Instance.Settings.BonusDescentionTime;

        // The final drop uses the same shortened time as the final ascent.
        if (isFinalSplatInProgress)
        {
            dropTime *= MonoSingleton<GameManager>.Instance.Settings.FinalTargetDistanceScale*0.5f;
        }

        Vector3 cameraPointInitial = cameraPoint.localPosition;

        while (timer < dropTime)
        {
            if (isFinalSplatInProgress)
            {
                // This mirrors the ascent, bringing time back up from 0.15 to 1 by 80% of the
                // drop.
                Time.timeScale = Mathf.Lerp(0.15f, 1f, timer / (dropTime * 0.8f));
            }
            timer += TimeManager.DeltaTime;
            float t = timer / dropTime;

            if (isFinalSplatInProgress)
            {
                // The ease-in on height makes the fall speed up, the reverse of the ascent's
                // ease-out.
                transform.position = currentPoint
                    + Ease.EaseInSine(Vector3.zero,
                        transform.up *
                        -MonoSingleton<GameManager>.Instance.Settings.BonusStageHeight *
                        MonoSingleton<GameManager>.Instance.Settings.FinalTargetDistanceScale*0.5f,
                        t)
                    + Vector3.Lerp(Vector3.zero,
                        transform.forward * 
                        MonoSingleton<GameManager>.Instance.Settings.BonusStageLeapDistance * 
                        MonoSingleton<GameManager>.Instance.Settings.FinalTargetDistanceScale*0.5f, 
                        timer / dropTime);
            }
            else
            {
                HandleFog(t);
                transform.position = currentPoint
                + Ease.EaseInSine(Vector3.zero, transform.up * -MonoSingleton<GameManager>.Instance.Settings.BonusStageHeight, t)
                + Vector3.Lerp(Vector3.zero, transform.forward * MonoSingleton<GameManager>.Instance.Settings.BonusStageDropDistance, timer / dropTime);
            }

            yield return null;
        }

        SoundManager.PlaySound(AudioTypes.Fall, 1.0f);

        ballTrailParticle.Stop();

        if (isFinalSplatInProgress)
        {
            // The timer usually overshoots dropTime on the last frame, so the position is set to
            // the exact landing point before the splat and scoring read it.
            transform.position = currentPoint
                    + transform.up *
                    -MonoSingleton<GameManager>.Instance.Settings.BonusStageHeight *
                    MonoSingleton<GameManager>.Instance.Settings.FinalTargetDistanceScale*0.5f
                    + transform.forward * MonoSingleton<GameManager>.Instance.Settings.BonusStageLeapDistance
                        * MonoSingleton<GameManager>.Instance.Settings.FinalTargetDistanceScale*0.5f;
            HandleSplat();
            DecidePoint();
        }
        else
        {
            transform.position = currentPoint
            + transform.up * -MonoSingleton<GameManager>.Instance.Settings.BonusStageHeight
            + transform.forward * MonoSingleton<GameManager>.Instance.Settings.BonusStageDropDistance;
            HandleFog(1);
        }      
    }
    
    /// <summary>
    /// Maps the finish platform's score for the side-control position to a multiplier: 0.25 or less
    /// gives 3, up to 0.5 gives 2, anything higher gives 1, so 0.3 gives 2. Nothing is reported
    /// when no finish platform exists.
    /// </summary>
    public void DecidePoint()
    {
        if (finishPlatform != null)
        {
            float point = finishPlatform.DecidePoint(ballSideControl.position);
            int mult = 1;
            if (point <= 0.25f)
            {
                mult = 3;
            }
            else if (point <= 0.5f)
            {
                mult = 2;
            }
            MonoSingleton<GameManager>.Instance.LevelFinishMultiplier(mult);
        }
    }

    IEnumerator LevelUpRoutine(LevelUpPath path)
    {
        float timer = 0;

        ballAnim.IsLeaping = true;
        ballAnim.LeapAnimT = 0;

        float leapAnimTime = 0.25f;

        while (timer < leapAnimTime)
        {
            timer += TimeManager.DeltaTime;

            ballAnim.LeapAnimT = Mathf.Lerp(0, 1, timer / leapAnimTime);
            yield return null;
        }

        timer = 0;

        ballAnim.IsLeaping = false;
        ballAnim.BounceAnimT = 0;

        float leapTimer = 0;

        float leapTime = 0.5f;

        float levelUpTime = levelUpFinishTime(path.Path.PathPositionNodes.Count);

        while (timer < levelUpTime)
        {
            leapTimer += TimeManager.DeltaTime;
            // Speed starts at double and falls to normal over the first half second, then
            // Mathf.Lerp clamps it at 1.
            float speed = Mathf.Lerp(2, 1, leapTimer / leapTime);

            float slowDownMultiplier = 1;

            timer += TimeManager.DeltaTime * speed * slowDownMultiplier;

            float t = timer / levelUpTime;

            Transform target = path.Path.Evaluate(t);

            transform.position = target.position
                + (Vector3)(transform.localToWorldMatrix * Offset);

            transform.rotation = target.rotation;
            transform.localScale = target.localScale;
            yield return null;
        }

        // The final pose is set exactly at t = 1 because the timer overshoots on the last frame.
        var final = path.Path.Evaluate(1);
        transform.position = final.position + (Vector3)(transform.localToWorldMatrix * Offset);

        transform.rotation = final.rotation;
        transform.localScale = final.localScale;


        MonoSingleton<GameManager>.Instance.NextLevel();

        // Path cleanup is delayed one second after NextLevel.
        yield return new WaitForSeconds(1);

        path.CleanUp();
    }

    private void MoveAsideBall()
    {
        if (MonoSingleton<GameManager>.Instance.IsGameStarted && !IsDead && !isInFinalLeap)
        {
            // Drag is measured as a fraction of screen width, so it feels the same on any
            // resolution: 108 pixels on a 1080-pixel screen with SideForce 10 moves one unit.
            Vector3 inputDelta = (GarnoNo.InputManager.DragDelta.x / Screen.width) * SideForce * Vector3.right;
            Vector3 targetPosition = ballSideControl.localPosition + inputDelta;
            targetPosition.x = Mathf.Clamp(targetPosition.x, -SideLimit, SideLimit);
            ballSideControl.localPosition = targetPosition;
        }
    }

    /// <summary>
    /// Called from BallAnim at each landing. It places the splash 0.4 units below the side control
    /// along the ball's up axis, tilted 90 degrees about x.
    /// </summary>
    public void OnBallBounce()
    {
        ballSplashParticle.transform.position = ballSideControl.position + transform.up * -0.4f; 
        ballSplashParticle.transform.rotation = ballSideControl.rotation * Quaternion.Euler(90, 0, 0);
        ballSplashParticle.Play();

        // These flags only latch once their phase has begun, so a landing before the game or the
        // continue has started does not count.
        if (MonoSingleton<GameManager>.Instance.IsGameStarted && !isReadyToStart)
        {
            isReadyToStart = true;
        }

        if (MonoSingleton<GameManager>.Instance.IsContinueStarted && !isReadyToContinue)
        {
            isReadyToContinue = true;
        }

    }

    public void HandleBallParticleColors()
    {
        var ballSplashMain = ballSplashParticle.main;
        ballSplashMain.startColor = BallColor;

        var ballDropMain = ballDropParticle.main;
        ColorHSV hueShiftedUp = new ColorHSV(BallColor);
        float hueDistortionRate = MonoSingleton<GameManager>.Instance.Settings.BallSplashDropHueDistortionRate;
        // The hue is wrapped into 0 to 1, so a hue of 0.95 shifted up by 0.1 becomes 0.05.
        hueShiftedUp.h = Mathf.Repeat(hueShiftedUp.h + hueDistortionRate,1);
        ColorHSV hueShiftedDown = new ColorHSV(BallColor);
        hueShiftedDown.h = Mathf.Repeat(hueShiftedDown.h - hueDistortionRate, 1);
        var grad = new ParticleSystem.MinMaxGradient(new Gradient()
        {
            alphaKeys = new GradientAlphaKey[1]
            {
                new GradientAlphaKey(1f,0f)
            },
            colorKeys = new GradientColorKey[3]
            {
                new GradientColorKey(BallColor,0.5f),
                new GradientColorKey(hueShiftedUp, 0),
                new GradientColorKey(hueShiftedDown, 1)

            },
            mode = GradientMode.Blend
        });

        // In RandomColor mode, each particle picks a colour somewhere along the gradient: the
        // up-shifted hue at 0, the ball colour at 0.5 and the down-shifted hue at 1.
        grad.mode = ParticleSystemGradientMode.RandomColor;

        // MinMaxGradient is a struct and each main module accepts it by value, so the same colour
        // setup goes to every system below.
        ballDropMain.startColor = grad;

        var ballTrail = ballTrailSplashParticle.main;
        ballTrail.startColor = grad;

        var perfectTextMain = perfectTextParticle.main;
        perfectTextMain.startColor = grad;

        perfectText.color = perfectPointText.color = BallColor;

        grad.mode = ParticleSystemGradientMode.RandomColor;

        var perfectSplashMain = perfectSplashParticle.main;
        perfectSplashMain.startColor = grad;

        var ballPopMain = ballPopParticle.main;
        ballPopMain.startColor = grad;
        var ballReviveMain = ballReviveParticle.main;
        ballReviveMain.startColor = grad;
        var ballRevivalPopMain = ballRevivalPopParticle.main;
        ballRevivalPopMain.startColor = grad;
    }
    /// <summary>
    /// Bonus hits use a ring burst, with a separate one for the final ring; anything else uses the
    /// perfect splash.
    /// </summary>
    public void PerfectParticleSplash(bool isBonus,bool isFinal)
    {
        if (isBonus)
        {
            if (isFinal)
            {
                finalBonusRingParticle.Play();
            }
            else
            {
                bonusRingParticle.Play();
            }
        }
        else
        {
            perfectSplashParticle.Play();
        }
    }


    public void TriggerEntered(Collider other)
    {
        // Obstacles and normal rings kill the ball unless god mode is on or the ball is already
        // dead; a ring also gets its break, missed-material and fall effects.
        if ((other.gameObject.tag == "Obstacle" || other.gameObject.tag == "Ring") && !MonoSingleton<GameManager>.Instance.IsGodMode && !IsDead)
        {
            if (other.gameObject.tag == "Ring")
            {
                var circle = other.GetComponent<CircleRingHandler>().Circle;
                circle.BreakRing();
                circle.CircleChangeMatToMissed();
                circle.RingFall();
            }

            // IsDead is set before GameOver is called, so MovementRoutine starts its slowdown on
            // the next frame and MoveAsideBall stops reading drags.
            IsDead = true;

            MonoSingleton<GameManager>.Instance.GameOver();

            ballPopParticle.Play();
            ballAnim.BallPop();
            SoundManager.PlaySound(AudioTypes.TargetSplat, 1.0f);
            RubyHapticManager.Haptic(HapticTypes.Failure, false);
        }
        // Touching a bonus ring while the bonus is running ends the stage with false and breaks
        // every bonus ring, which also ends BonusRingsRoutine's flight.
        if (other.tag == "BonusRing" && MonoSingleton<GameManager>.Instance.IsBonusInProgress)
        {
            MonoSingleton<GameManager>.Instance.EndBonusStage(false);

            var rings = MonoSingleton<RoadFactory>.Instance.GetBonusRings();

            foreach (var ring in rings)
            {
                ring.BreakRing();
                ring.RingFall();
                ring.ChangeMaterialFail();
            }

            SoundManager.PlaySound(AudioTypes.Break, 1.0f);
        }
    }

    /// <summary>
    /// Only the mesh colour and BallColor change here; particle and text colours keep their old
    /// values until HandleBallParticleColors reads the new BallColor.
    /// </summary>
    public void ChangeBallColor(Color color)
    {
        ballAnim.ChangeColor(color);
        BallColor = color;
    }

    public float BallXPos { get { return ballSideControl.localPosition.x; } }
    #region Splat

    void HandleSplat()
    {
        // The mesh is hidden through ballMeshRenderer and the splat effect takes its place, so the
        // ball is not seen after landing on the finish target.
        isBallSplat = true;
        finalSplat.SetColor(BallColor);
        finalSplat.PlaySplat();
        ballMeshRenderer.enabled = false;
        ballPopParticle.Play();

        SoundManager.PlaySound(AudioTypes.TargetSplat, 1.0f);
    }

    #endregion

    /// <summary>
    /// t of 0 uses the minimum fog and t of 1 the maximum, with the end distance always
    /// FogStartEndDistance beyond the start: minimum 10, maximum 50, gap 20 and t of 0.5 give a
    /// start of 30 and an end of 50.
    /// </summary>
    void HandleFog(float t)
    {
        float minimumFog = MonoSingleton<GameManager>.Instance.Settings.MinimumFog;
        float minimumFogEnd = minimumFog + MonoSingleton<GameManager>.Instance.Settings.FogStartEndDistance;
        float maximumFog = MonoSingleton<GameManager>.Instance.Settings.MaximumFog;
        float maximumFogEnd = maximumFog + MonoSingleton<GameManager>.Instance.Settings.FogStartEndDistance;

        RenderSettings.fogStartDistance = Mathf.Lerp(minimumFog, maximumFog, t);
        RenderSettings.fogEndDistance = Mathf.Lerp(minimumFogEnd, maximumFogEnd, t);
    }
}
