using GarnoNo;
using UnityEngine;

/// <summary>
/// Tuning values read through GameManager.Instance.Settings by gameplay, ring and UI code.
/// </summary>
public class GameSettings : ScriptableObject
{
	public float BallSplashDropHueDistortionRate = 0.1f;

	public float BallJumpAnimSpeed = 2f;
	
	/// <summary>
	/// The Distance that the level will end after
	/// </summary>
	public float NextLevelDistance = 100f;

	/// <summary>
	/// The amount bonus bones collected per second
	/// </summary>
	public int LevelUpNodesPerSecond = 5;

	/// <summary>
	/// Short levels use half of this with integer division, so 1 gives them zero roads.
	/// </summary>
	public int LevelRoadAmount = 1;

	public int MaxLevel = 2;

	/// <summary>
	/// How many nodes needed to before generating ring
	/// </summary>
	public int RingStartOffset = 20;
	/// <summary>
	/// How many nodes needed to before generating obstacle
	/// </summary>
	public int ObstacleStartOffset = 16;

	public int BonesPerObstacle = 8;

	/// <summary>
	/// Minumum value to check if the ring will appear 
	/// </summary>
	public float MinDensityOfRings = 0.1f;

	/// <summary>
	/// Maximum value to check if the ring will appear 
	/// </summary>
	public float MaxDensityOfRings = 0.5f;

	/// <summary>
	/// Minumum value to check if the obstacle will appear 
	/// </summary>
	public float MinDensityOfObstacles = 0.1f;

	/// <summary>
	/// Maximum value to check if the obstacle will appear 
	/// </summary>
	public float MaxDensityOfObstacles = 0.5f;

	/// <summary>
	/// The min of time scale while Level Up Bonus Stage
	/// </summary>
	public float MinTimeScale = 0.5f;

	/// <summary>
	/// The max of time scale while Level Up Bonus Stage
	/// </summary>
	public float MaxTimescale = 1f;

	/// <summary>
	/// The Sphere  score while Leve Up Bonus Stage Last Ring touched
	/// </summary>
	public int LevelUpSphereScore = 50;

	/// <summary>
	/// How far the sphere will reach 
	/// </summary>
	public float FinalTargetDistanceScale = 2f;

	/// <summary>
	/// How many rings will be skipped at the start (After a level up)
	/// </summary>
	public int InitialRingSkipCount = 2;

	public float MinimumFog = 50f;
	public float MaximumFog = 100f;

	public float FogStartEndDistance = 10f;

	[Header("Road Material Settings")]
	public Material DefaultRoadMaterial;

	public Material EndOfTheRoadMaterial;

	/// <summary>
	/// Time scale used while the final bonus ring shatters; it is reset to 1 when the shatter ends.
	/// </summary>
	public float BnsRngScaleTimeScale = 0.2f;
	public float BnsRngScaleAnimTime = 0.5f;
	public float BnsRngShatterAmount = 0.2f;
	public float BnsRngShatterAnimTime = 1f;

	/// <summary>
	/// Multiplied into a bonus ring's scale every frame, so the growth depends on frame rate: 1.2
	/// over 30 frames is about 237 times.
	/// </summary>
	public float BnsRngScaleAmountPerFrame = 1.2f;

	/// <summary>
	/// Per-frame scale factor for the shattered final ring; 1.05 over 60 frames is about 18.7
	/// times.
	/// </summary>
	public float BnsRngBrokenScaleAmountPerFrame = 1.05f;

	public int BasePerfectPointsMin = 1;
	public int BasePerfectPointsMax = 5;

	[Header("Level Finish Settings")] 
	public int LevelFinishScoreBase = 100;

	[Header("Native Review")]
	public int PlayCountToShowReview = 10;

	public int PlayCountToShowReviewForTheFirstTime = 5;

	[Header("Misc")]
	public int GameCountBeforeExtraGems = 4;

	/// <summary>
	/// Gems shown on the finish screen after a bullseye finish; NormalFinishRubyAmount is shown
	/// otherwise.
	/// </summary>
	public int BullseyeRubyAmount = 25;
	public int NormalFinishRubyAmount = 10;

	#region Colors

	public Color NormalObstacle;
	public Color NormalRing;

	public Color FeverBG;
	public Color FeverObstacle;
	public Color FeverRing;

	#endregion

	#region Levels

	[Header("Level Segment Settings")] [Space(10)]

	/// <summary>
    /// Segment count per level, must be an even number
    /// </summary>
    public int SegmentsPerLevel;

    #endregion

    #region Bonus Stage

	[Space(10)]
	[Header("Bonus Stage Settings")]

    /// <summary>
    /// Amount of ring on each bonus stage
    /// </summary>
    public int BonusRingAmount;

    /// <summary>
    /// Distance between each ring on a stage
    /// </summary>
    public float DistancePerBonusRing;

    /// <summary>
    /// After the last ring is pass then an offset of this distance started
    /// </summary>
    public float BonusRingOffsetDistance;

    /// <summary>
    /// On stage movement speed ( on z axis )
    /// </summary>
    public float BonusStageMovementSpeed;

    /// <summary>
    /// On stage y axis movement
    /// </summary>
    public float BonusStageHeight;

    /// <summary>
    /// First leap to acend to the bonus stage ( y axis movement )
    /// </summary>
    public float BonusStageLeapDistance;

    /// <summary>
    /// Ascention time for the y axis
    /// </summary>
    public float BonusAscentionTime;

    /// <summary>
    /// Descention time to return to the normal route
    /// </summary>
    public float BonusDescentionTime;

    /// <summary>
    /// Extra distance to go down serverly (faster fall)
    /// </summary>
    public float BonusDescentionExtraOffset;

    /// <summary>
    /// Decide the rings will look closer or far each other
    /// </summary>
    public float MaxBonusRingDistortionStep;
    #endregion


    /// <summary>
    /// Bonus stage distance + extra offset for the descention
    /// </summary>
    public float BonusStageDropDistance
    {
        // Always deeper than the leap height by the extra offset, so the fall ends lower than the
        // ascent started.
        get { return BonusStageLeapDistance + BonusDescentionExtraOffset; }
    }

   

}
