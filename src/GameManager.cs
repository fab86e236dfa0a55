/*
 * Drives one gameplay session: waiting for the first tap, scoring perfect ring passes, tracking
 * progress on the top bar, handling game over with at most one continue, and finishing a level
 * with a multiplier. Start restores the saved road level and score from SJUserDataManager and
 * applies colors, ball and road looks; Update polls input every frame. Completion flows through
 * LevelFinishMultiplier and NextLevel, failure through GameOver and its continue or decline
 * callbacks. Both paths end in GameplayEnded, which sets IsGameOver so RestartGame can reload the
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;
using UnityEngine;
using GarnoNo;
using GarnoNo.Obsolete;
using GarnoNo.Popup;
using GarnoNo.Rating;
using UnityEngine.UI;

public class GameManager : MonoSingleton<GameManager>
{
    #region Gameplay Variables
    /// <summary>
    /// Stored in PlayerPrefs, so the count survives restarts; GameplayEnded increments it once per
    /// finished session.
    /// </summary>
    public int GameCount
    {
        get { return PlayerPrefs.GetInt("GameCountKey", 0); }
        set { PlayerPrefs.SetInt("GameCountKey", value); }
    }

    public GameSettings Settings;

    public LevelSettings LevelSettings;

    public bool isPerfect;
    public int perfectPoints;
    [HideInInspector] public bool IsNewHighScore;

    [HideInInspector] public bool IsMaxRoad;
    private int collectedRingCount;
    private float leapProgressLength;
    private float lastProgressInLeap;
    public bool IsBonusInProgress { get; private set; }
    private bool hasPassedSection;
    private bool hasUsedContinueOption;

    public int Score;
    private int highScore;

    [SerializeField] private CanvasGroup startMenuCanvasGroup;
    [SerializeField] private CanvasGroup topMenuCanvasGroup;

    [SerializeField] private LevelFinishUI levelFinishUI;

    [SerializeField] private StartMenuHandler startMenuHandler;

    [SerializeField] private TopBarHandler topBarHandler;

    [SerializeField] private GameOverHandler gameOverHandler;

    [SerializeField] private PopupRating ratingPopupTemplate;

    [SerializeField] private Image bgImage;

    public bool IsGameStarted { get; private set; }

    public bool IsGameOver { get; private set; }
    public bool IsContinueWaiting { get; private set; }
    public bool IsContinueStarted { get; private set; }
    /// <summary>
    /// Re-evaluated on each read from the RingsNecessary curve, so it follows the current value of
    /// currentLevelNumber.
    /// </summary>
    private int ringCountPerLevel { get { return GameDifficultyHandler.RingsNecessary(currentLevelNumber); } }

    private int basePerfectPointsMin
    {
        get { return Settings.BasePerfectPointsMin; }
    }

    private int basePerfectPointsMax
    {
        get { return Settings.BasePerfectPointsMax; }
    }


    /// <summary>
    /// True once the perfect passes counted in OnPerfect reach the ring count needed for the
    /// current level.
    /// </summary>
    public bool IsLevelCompleted
    {
        get { return collectedRingCount >= ringCountPerLevel; }
    }

    public int CurrentScore { get; set; }

    public Color BallColor
    {
        get { return ball.BallColor; }
    }

    public float BallXPos
    {
        get { return ball.BallXPos; }
    }

    [SerializeField] private BallController ball;
    [SerializeField] private Camera bgCamera;
    [SerializeField] private Material roadMaterial;
    [SerializeField] private Material obstacleMaterial;
    [SerializeField] private Material ringMaterial;
    [SerializeField] private Material endOfTheRoadMaterial;
    [SerializeField] private Material bullseyeMaterial;
    [SerializeField] private ParticleSystem speedLinesParticle;
    [SerializeField] private ConsentBannerHandler consentBanner;

    private int currentLevelNumber;

    public int CurrentLevelNumber
    {
        get { return currentLevelNumber; }
        // Setting the level also refreshes the top bar's road display with value + 1, so index 0
        // is sent as 1.
        set
        {
            currentLevelNumber = value;
            topBarHandler.UpdateRoad(value + 1);
        }
    }

    private LevelSetup fromSetup;
    private LevelSetup toSetup;

    public float GameDifficulty
    {
        get
        {
            // Ramps linearly from 0 at level 0 to 1 at level 5 and stays clamped at 1 beyond that;
            // level 2 gives 0.4.
            return Mathf.InverseLerp(0, 5, CurrentLevelNumber);
        }
    }

    [SerializeField] private ParticleSystem confetti;


    public bool IsGodMode;
    public bool WillLevelOverride;
    public int LevelOverride;

    #endregion

    public bool WillRoadOverride;
    public int RoadOverride = 1;


    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        // Runs before Start, so Start reads the overridden RoadLevel. An override of 1 or less
        // maps to road level 0.
        if (SJUserDataManager.Instance.IsLevelOverride)
        {
            SJUserDataManager.Instance.RoadLevel =
                Mathf.Max(0, SJUserDataManager.Instance.LevelOverride - 1);
        }
    }

    private void CheckHighScore()
    {
        // Once set, the flag stays true for the rest of the session.
        if (!IsNewHighScore && Score > MonoSingleton<RGUserDataManager>.Instance.HighScore)
        {
            IsNewHighScore = true;
        }
    }

    private LevelSetup GetLevelSetup(int levelNumber)
    {
        // Level setups wrap around with modulo, so with 12 setups level 14 uses setup 2. An empty
        // list throws a divide-by-zero.
        var index = levelNumber % this.LevelSettings.Levels.List.Count;
        return this.LevelSettings.Levels[index];
    }

    // Use this for initialization
    private void Start()
    {
        ReviewManager.ReviewPopupWaitCount = Settings.PlayCountToShowReview;
        ReviewManager.ReviewPopupFirstAppearanceWaitCount = Settings.PlayCountToShowReviewForTheFirstTime;
        hasPassedSection = false;
        hasUsedContinueOption = false;
        MonoSingleton<CustomConsentDialogManager>.Instance.ConsentCheckListener +=
            MonoSingleton<AdsManager>.Instance.OnConsentChange;
        startMenuCanvasGroup.alpha = 1;

        Score = SJUserDataManager.Instance.CurrentScore;

        topBarHandler.SetScore(Score);
        startMenuHandler.HighScoreText = MonoSingleton<RGUserDataManager>.Instance.HighScore.ToString();

        // Both setups must be assigned before HandleColors(0), which reads from and to. Using the
        // same setup for both gives the saved level's colors without a blend.
        fromSetup = toSetup = GetLevelSetup(SJUserDataManager.Instance.RoadLevel);

        HandleColors(0);

        // The level number must be set before the next lines, because ringCountPerLevel reads
        // currentLevelNumber. With 8 rings, each ring's share is 1/8 = 0.125 and the first leap
        // increment is 0.015625.
        CurrentLevelNumber = SJUserDataManager.Instance.RoadLevel;

        leapProgressLength = 1f / ringCountPerLevel;
        lastProgressInLeap = leapProgressLength / 8f;

        CirclePoolable.CurrentNote = 0;

        Physics.gravity = Vector3.down * 9.81f;

        startMenuHandler.UpdateRoadText(SJUserDataManager.Instance.RoadLevel);

        // The level tag is one-based and padded to two digits: index 4 becomes level_05, and index
        // 11 becomes level_12.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start,
            string.Format("level_{0}", (CurrentLevelNumber + 1).ToString().PadLeft(2, '0')), Score);


        // Applies the current market selection now and again whenever the selection changes.
        UpdateBall();
        MonoSingleton<MarketManager>.Instance.OnUpdateSelectedBall += UpdateBall;

        UpdateRoad();
        MonoSingleton<MarketManager>.Instance.OnUpdateSelectedRoad += UpdateRoad;

        SoundManager.PlaySound(AudioTypes.GameStart);

        // With a background override, this either reuses a sprite downloaded earlier in this run
        // or starts the download. Without the override the image is hidden.
        if (SJUserDataManager.Instance.IsBGTextureOverride)
        {
            if (!SJUserDataManager.Instance.IsBGTextureOverrideDownloaded)
            {
                StartCoroutine(BGTextureDownloadRoutine());
            }
            else
            {
                bgImage.gameObject.SetActive(true);
                bgImage.sprite = SJUserDataManager.Instance.DownloadedBGSprite;
                bgImage.preserveAspect = true;
            }
        }
        else
        {
            bgImage.gameObject.SetActive(false);
        }
    }

    private IEnumerator BGTextureDownloadRoutine()
    {
        var bgTextureURL = SJUserDataManager.Instance.BGTextureOverride;

        // An empty URL skips the download and leaves the image as it was.
        if (!string.IsNullOrEmpty(bgTextureURL))
        {
            var request = new WWW(bgTextureURL);
            yield return request;

            Texture2D tex;
            // On an error or missing texture, nothing is stored and the image is left untouched;
            // the request is disposed in both cases. The sprite covers the whole texture with a
            // centred pivot.
            if (string.IsNullOrEmpty(request.error) && (tex = request.texture) != null)
            {
                SJUserDataManager.Instance.IsBGTextureOverride = true;
                SJUserDataManager.Instance.DownloadedBGSprite =
                    Sprite.Create(tex, new Rect(Vector2.zero, new Vector2(tex.width, tex.height)), Vector2.one * 0.5f);
                SJUserDataManager.Instance.IsBGTextureOverrideDownloaded = true;
                bgImage.gameObject.SetActive(true);
                bgImage.sprite = SJUserDataManager.Instance.DownloadedBGSprite;
                bgImage.preserveAspect = true;
            }
            request.Dispose();
        }
    }

    public void UpdateBall()
    {
        ball.UpdateBallMesh(MonoSingleton<MarketManager>.Instance.CurrentBall.Mesh);
    }

    public void UpdateRoad()
    {
        roadTextureHandler.SetRoadPattern(MonoSingleton<MarketManager>.Instance.CurrentRoad);
    }


    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            SJUserDataManager.Instance.Currency += 500;
        }

        CheckHighScore();
        OnTapToStart();
    }

    private void OnTapToStart()
    {
        // The first touch on the start screen starts the session; later touches only matter while
        // a continue is waiting.
        if (!IsGameStarted && InputManager.ScreenTouchDown)
        {
            AdsManager.Instance.StartNewGameplayTimer();
            startMenuHandler.CanvasClosing();
            startMenuCanvasGroup.interactable = startMenuCanvasGroup.blocksRaycasts = false;
            IsGameStarted = true;
            consentBanner.OnGameStart();
            
            MonoSingleton<RoadFactory>.Instance.CurrentLevel.CircleAppear();
        }

        // Set by GameOverHandlerOnContinue; the next touch resumes play and hides the tutorial
        // bar.
        if (IsContinueWaiting && InputManager.ScreenTouchDown)
        {
            IsContinueStarted = true;
            IsContinueWaiting = false;
            topBarHandler.HideTutorialsBar();
        }
    }

    public void GameOver()
    {
        topBarHandler.CanvasClosing();

        MonoSingleton<RGUserDataManager>.Instance.AddNewScore(Score);
        MonoSingleton<GameServicesManager>.Instance.PostScoreOnLeaderBoard(Score);

        // A continue is offered only after a section has been passed (NextSegment), and only once
        // per session.
        var showContinue = hasPassedSection && !hasUsedContinueOption;
        // The bar value is shown as a whole percentage capped at 99, so a bar at 0.999 shows 99.
        gameOverHandler.Show((int) MonoSingleton<RGUserDataManager>.Instance.HighScore, Score,
            (int) Mathf.Min(topBarHandler.BarT * 100f, 99f), showContinue);
        // Continue leads to GameOverHandlerOnContinue and decline to GameOverWithFail. Without a
        // continue, the fail is logged here and the session ends half a second later.
        gameOverHandler.OnContinue += GameOverHandlerOnContinue;
        gameOverHandler.OnDecline += GameOverWithFail;
        if (!showContinue)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail,
                string.Format("level_{0}", (CurrentLevelNumber + 1).ToString().PadLeft(2, '0')), Score);

            // Clearing the saved score makes the next session start from zero.
            SJUserDataManager.Instance.CurrentScore = 0;
            StartCoroutine(DelayedEndGameOperations(0.5f));
        }
    }

    private void GameOverWithFail()
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail,
            string.Format("level_{0}", (CurrentLevelNumber + 1).ToString().PadLeft(2, '0')), Score);

        SJUserDataManager.Instance.CurrentScore = 0;
        GameplayEnded();
    }

    private void GameOverHandlerOnContinue()
    {
        // Marking the continue as used stops GameOver from offering it again; IsContinueWaiting
        // makes the next touch resume play.
        hasUsedContinueOption = true;
        IsGameOver = false;
        IsContinueWaiting = true;
        ball.UseContinue();
        topBarHandler.CanvasOpening(true);
    }


    public void NextLevel()
    {
        topBarHandler.CanvasClosing();
        SJUserDataManager.Instance.IsLevelUp = true;
        // The running score is saved so that Start of the next session restores it.
        SJUserDataManager.Instance.CurrentScore = Score;
        // PopIn gets RoadLevel + 1 read before the increment, which equals the saved RoadLevel
        // afterwards.
        levelFinishUI.PopIn(SJUserDataManager.Instance.RoadLevel + 1, isBullseye);
        SJUserDataManager.Instance.RoadLevel++;

        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete,
            string.Format("level_{0}", (CurrentLevelNumber + 1).ToString().PadLeft(2, '0')), Score);


        // Ends the session one second later, twice the delay used on the fail path.
        StartCoroutine(DelayedEndGameOperations(1.0f));
    }

    private IEnumerator DelayedEndGameOperations(float delay)
    {
        yield return new WaitForSeconds(delay);
        GameplayEnded();
    }

    private void GameplayEnded()
    {
        // IsGameOver is set only here, after ad and consent handling, so RestartGame does nothing
        // until a session has fully ended.
        MonoSingleton<AdsManager>.Instance.HandleEndGameplay();
        consentBanner.OnGameEnd();

        ++GameCount;
        var hasShownInterstitial = MonoSingleton<AdsManager>.Instance.TryShowInterstitial();
        IsGameOver = true;

        // The review prompt is tried only when no interstitial was shown at the end of this
        // session.
        if (!hasShownInterstitial)
        {
            ReviewManager.CheckAndShowReviewNag(ratingPopupTemplate, "https://itunes.apple.com/app/id0000000000");
        }
    }

    public void RestartGame()
    {
        if (IsGameOver)
        {
            SJLoadingManager.Instance.LoadScene("GameScene");
        }
    }

    public void LevelUp()
    {
        SJUserDataManager.Instance.IsLevelUp = true;
        ball.LevelUp();
    }

    public void LevelFinishMultiplier(int multiplier)
    {
        confetti.Play();
        // Multipliers 1, 2 and 3 trigger good, great and bullseye feedback. Only 3 sets
        // isBullseye, which selects BullseyeRubyAmount over NormalFinishRubyAmount and is passed
        // to the finish UI in NextLevel.
        if (multiplier == 1)
        {
            bullseyePanel.TriggerGood();
        }

        if (multiplier == 2)
        {
            bullseyePanel.TriggerGreat();
        }
        else if (multiplier == 3)
        {
            bullseyePanel.TriggerBullseye();
            isBullseye = true;
        }


        SJUserDataManager.Instance.Currency +=
            isBullseye ? Settings.BullseyeRubyAmount : Settings.NormalFinishRubyAmount;
        // The bonus scales with the multiplier and the one-based level: multiplier 2, base 10 and
        // level index 4 add 2 * 10 * 5 = 100.
        Score += multiplier * Settings.LevelFinishScoreBase * (CurrentLevelNumber + 1);
        // The bar is forced full, independent of CalculateProgressPercentage.
        topBarHandler.BarT = 1;
        MonoSingleton<RGUserDataManager>.Instance.AddNewScore(Score);
        StartCoroutine(LevelUpSoundRoutine());
    }

    public void PlaySpeedParticles()
    {
        speedLinesParticle.Play();
    }

    public void NextSegment()
    {
        // Passing a section makes a continue available in GameOver.
        hasPassedSection = true;
        ball.StartBallMovement();
        MonoSingleton<RoadFactory>.Instance.PassedLevel.CleanUp();
    }


    private LevelUpPath GetLevelUpPath()
    {
        var levelUpPath = new LevelUpPath();
        Level currentLevel = MonoSingleton<RoadFactory>.Instance.CurrentLevel;
        var path = new List<Vector3>();
        var rotations = new List<Quaternion>();

        // With 40 nodes, t = i / 39, so the first node sits exactly at the last movement path
        // point and the last node at the next level's start.
        var nodeCount = 40;

        for (var i = 0; i < nodeCount; i++)
        {
            var t = (float) i / (nodeCount - 1);
            var pos = Vector3.Lerp(currentLevel.MovementPath[currentLevel.MovementPath.Count - 1].position,
                currentLevel.NextLevelStartPosition, t);
            // Adds an arch of height 10 along the end rotation's up axis: the sine is 0 at both
            // ends and peaks at 10 near t = 0.5.
            pos += (Vector3) (currentLevel.EndPosRotation * (Vector3.up * 10f * Mathf.Sin(Mathf.Lerp(0, 180, t) * Mathf.Deg2Rad)));
            path.Add(pos);

            // Every node keeps the level's end rotation.
            rotations.Add(currentLevel.EndRotation);
        }

        levelUpPath.Path.PathPositionNodes = path;
        levelUpPath.Path.PathRotationNodes = rotations;
        levelUpPath.GenerateRings();

        return levelUpPath;
    }



    public void OnPerfect()
    {
        // perfectPoints counts consecutive perfects until OnPerfectFail resets it.
        perfectPoints++;
        isPerfect = true;

        // The first three perfects in a row earn the minimum. From the fourth on, the count minus
        // 2 is used, capped at the maximum. With a maximum of 10, the sixth perfect at level index
        // 2 gives min(4, 10) * 3 = 12.
        var score = basePerfectPointsMin;
        if (perfectPoints > 3)
        {
            score = Mathf.Min(perfectPoints - 2, basePerfectPointsMax);
        }

        topBarHandler.UpdatePerfectScore(score * (CurrentLevelNumber + 1));
        topBarHandler.PerfectTextParticlePlay();
        IncreaseScore(score * (CurrentLevelNumber + 1));

        // collectedRingCount is incremented only here, so the bar and IsLevelCompleted advance on
        // perfect passes.
        collectedRingCount++;
        topBarHandler.BarT = CalculateProgressPercentage();
    }

    public void OnPerfectFail()
    {
        perfectPoints = 0;
        isPerfect = false;
    }

    /// <summary>
    /// Maps ring progress onto 0 up to 1 minus one ring's share, then creeps toward 1 once all
    /// rings are collected. With 8 rings, 4 collected give 0.4375. Each later call adds an eighth
    /// of the remaining gap: 0.890625, then about 0.904, never reaching 1. leapProgressLength is
    /// fixed in Start, while ringCountPerLevel is read on every call.
    /// </summary>
    private float CalculateProgressPercentage()
    {
        var ringProgress = (float) collectedRingCount / ringCountPerLevel;
        var progress = 0f;
        if (ringProgress < 1)
        {
            progress = Mathf.Lerp(0, 1 - leapProgressLength, ringProgress);
        }
        else
        {
            progress = 1 - leapProgressLength + lastProgressInLeap;
            lastProgressInLeap += (1 - progress) / 8;
        }

        return progress;
    }

    /// <summary>
    /// Score is the value shown, saved and posted; CurrentScore is a separate running total that
    /// also grows here.
    /// </summary>
    public void IncreaseScore(int score)
    {
        Score += score;
        CurrentScore += score;
        topBarHandler.UpdateScore(Score);
    }

    private void ChangeColors(LevelSetup from, LevelSetup to)
    {
        fromSetup = from;
        toSetup = to;

        // iTween calls HandleColors every frame with a value going linearly from 0 to 1 over four
        // seconds.
        iTween.ValueTo(gameObject, iTween.Hash(
            "name", "ColorChange",
            "from", 0f,
            "to", 1f,
            "easeType", iTween.EaseType.linear,
            "time", 4.0f,
            "onupdate", "HandleColors"));
    }

    public void HandleColors(float val)
    {
        // Background, road and ball colors are blended in HSV between the two setups. Any enabled
        // user override replaces the blended value.
        var bgColor = (Color) ColorHSV.Lerp(fromSetup.BackgroundColor, toSetup.BackgroundColor, val);
        var roadColor = ColorHSV.Lerp(fromSetup.RoadColor, toSetup.RoadColor, val);
        var ballColor = ColorHSV.Lerp(fromSetup.BallColor, toSetup.BallColor, val);
        var topMenuColor = ColorHSV.Lerp(fromSetup.TopBarColor, toSetup.TopBarColor, val);
        // Without a road override, the bullseye material keeps the from setup's road color, not
        // the blended one.
        var realRoadColor = fromSetup.RoadColor;

        var feverColor = new ColorHSV(Settings.FeverBG);


        if (SJUserDataManager.Instance.IsBGColorOverride)
        {
            bgColor = new ColorHSV(SJUserDataManager.Instance.BGColorOverride);
        }

        if (SJUserDataManager.Instance.IsBallColorOverride)
        {
            ballColor = new ColorHSV(SJUserDataManager.Instance.BallColorOverride);
        }

        if (SJUserDataManager.Instance.IsRoadColorOverride)
        {
            roadColor = new ColorHSV(SJUserDataManager.Instance.RoadColorOverride);
            realRoadColor = roadColor;
        }

        bgCamera.backgroundColor = bgColor;
        RenderSettings.fogColor = bgColor;
        ball.ChangeBallColor(ballColor);
        topBarHandler.ChangeTopMenuBallColor(ballColor);
        // These assign shared Material assets, so every renderer using them changes at once.
        roadMaterial.color = roadColor;
        endOfTheRoadMaterial.color = roadColor;

        // The top bar gets the from setup's color and the color of the next road level's setup,
        // independent of val.
        topBarHandler.ChangeTopMenuColor(fromSetup.TopBarColor, GetLevelSetup(SJUserDataManager.Instance.RoadLevel + 1).TopBarColor);
        ringMaterial.color = Settings.NormalRing;
        bullseyeMaterial.color = realRoadColor;
        obstacleMaterial.color = Settings.NormalObstacle;
        var main = speedLinesParticle.main;
        main.startColor = Color.black;
        ball.HandleBallParticleColors();
    }

    public void ShowPerfectOnTopBar()
    {
        topBarHandler.PerfectTextChange();
        topBarHandler.PerfectTextAppear();
        topBarHandler.PointsAppear();
    }


    public void StartBonusStage()
    {
        IsBonusInProgress = true;
    }

    public void EndBonusStage(bool isComplete)
    {
        IsBonusInProgress = false;
        // Leaving the bonus stage clears the flag and removes the bonus rings from the road
        // factory.
        MonoSingleton<RoadFactory>.Instance.CleanUpBonusRings();
    }

    [SerializeField] private BullseyePanelHandler bullseyePanel;
    [SerializeField] private RoadTextureHandler roadTextureHandler;

    private bool isBullseye;

    private IEnumerator LevelUpSoundRoutine()
    {
        yield return new WaitForSeconds(0.5f);
    }

    [SerializeField] private PopupInputDisabler popupInputDisabler;

    /// <summary>
    /// Creates a fresh disabler, shows it through the popup manager and then starts its lifetime,
    /// which defaults to 0.2 seconds.
    /// </summary>
    public void DisableInputForAWhile(float lifetime = 0.2f)
    {
        var popupInputCloser = Instantiate(popupInputDisabler);
        MonoSingleton<PopupManager>.Instance.Show(popupInputCloser, 0f);
        popupInputCloser.Init(lifetime);
    }
}
