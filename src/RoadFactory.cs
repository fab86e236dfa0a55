/*
 * Builds each road level from pooled RoadPart pieces and bends their bones along a path driven by
 * Perlin noise, with a bend strength that grows toward the middle of the level. A hidden transform
 * is moved bone by bone to lay out the path, and bonus rings are later placed along a line from
 * the same transform. Start creates that transform and the first level at the origin; later
 * segments come from GenerateSegment, placed relative to a given transform. CurrentBone, NextBone
 * and AdvanceBoneIndex form a cursor that walks the bones of the newest level piece by piece.
 * Bonus rings and the finish platform are placed on demand and the rings are cleared after a
 * delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarnoNo;
using UnityEngine;

public class RoadFactory : MonoSingleton<RoadFactory>
{
    public Vector2 PerlinOffset;
    public float PerlinStrength;
    public Vector2 PerlinIteration;
    public float PerlinIterationStrength;
    /// <summary>
    /// Accumulated noise step; UpdateLevel resets it, so each level's noise walk starts again at
    /// PerlinOffset.
    /// </summary>
    private Vector2 perlinMovement;
    
    //bonus stage
    private Transform roadIterator;
    public Transform RoadParent;
    public Transform RingParent;
    public Transform ObstacleParent;

    public List<Vector3> RemovedObstaclePositions = new List<Vector3>();

    /// <summary>
    /// Every piece from either generator is appended here; nothing in this class removes from it.
    /// </summary>
    private List<RoadPart> generatedRoads;
    private List<Level> generatedLevels;
    private List<LevelUpRingPoolable> bonusRings;

    /// <summary>
    /// First piece of the newest level; the bone cursor restarts here whenever CurrentBone finds no
    /// current bone.
    /// </summary>
    private RoadPart firstRoad;
    private RoadPart currentRoad;
    private RoadPart lastRoad;
    private RoadPart roadBehind;

    public Level CurrentLevel;
    public Level NextLevel;
    /// <summary>
    /// GenerateSegment moves the previous CurrentLevel here before replacing it.
    /// </summary>
    public Level PassedLevel;
    [SerializeField] private FinishPlatformHandler finishPlatform;
    
    private Transform currentBone;

    public float EffectStrength = 1;
    public float RoadSegmentDepth = 1;

    //bonus stage
    [SerializeField] private int bonesPerObstacle = 8;
    [SerializeField] private int ringStartOffset = 6;
    [SerializeField] private int obstacleStartOffset = 10;
    public bool WillUpdate = true;

    /// <summary>
    /// Starts at 1, and after each piece change it is reset to 1, so bone 0 of a piece is never
    /// handed out.
    /// </summary>
    private int currentBoneIndex = 1;
    private float perlinX => (PerlinOffset.x + perlinMovement.x) * PerlinStrength;
    private float perlinY => (PerlinOffset.y + perlinMovement.y) * PerlinStrength;
    /// <summary>
    /// Maps the noise value from 0..1 to -1..1 before scaling; a noise value of 0.75 gives 0.5
    /// times EffectStrength.
    /// </summary>
    private float currentPerlin => Mathf.Lerp(-1, 1, Mathf.PerlinNoise(perlinX, perlinY)) * EffectStrength;
    
    public int CurrentLevelNumber { get; private set; }
    public int CurrentSegmentNumber { get; private set; }
    
    /// <summary>
    /// Level numbers are 1-based while the settings list is 0-based, so level 1 reads index 0.
    /// </summary>
    public LevelSetup CurrentLevelSetup => GameManager.Instance.LevelSettings.Levels[CurrentLevelNumber - 1];
    

    public List<LevelUpRingPoolable> GetBonusRings()
    {
        return bonusRings;
    }

    void Awake()
    {
        // Segment counting starts from 0; SegmentStarted increments it and each generated level
        // records the value.
        CurrentSegmentNumber = 0;
    }

    // Use this for initialization
    void Start()
    {
        roadIterator = new GameObject("RoadIterator").transform;
        roadIterator.hideFlags = HideFlags.HideInHierarchy;
        // A random offset within ±100 on both axes makes each run sample a different region of the
        // noise.
        PerlinOffset = new Vector2(UnityEngine.Random.Range(-100f, 100f), UnityEngine.Random.Range(-100f, 100f));
        generatedRoads = new List<RoadPart>();
        generatedLevels = new List<Level>();
        // Must come after the iterator and lists are created, since the level layout uses them.
        GenerateSingleLevel();
    }

    Vector3 CalculateNextSegmentPosition(Transform relativeTransform)
    {
        // Steps down by BonusStageHeight along the transform's local up and forward by
        // BonusStageLeapDistance.
        return relativeTransform.position + relativeTransform.up * -GameManager.Instance.Settings.BonusStageHeight +
               relativeTransform.forward * GameManager.Instance.Settings.BonusStageLeapDistance;
    }
    Vector3 CalculateFinalTargetPosition(Transform relativeTransform)
    {
        // Forward only, with no height drop, at the leap distance times FinalTargetDistanceScale.
        return relativeTransform.position + relativeTransform.forward * GameManager.Instance.Settings.BonusStageLeapDistance * GameManager.Instance.Settings.FinalTargetDistanceScale;
    }

    /// <summary>
    /// One serialized platform is reused: it is activated and moved to the target with the given
    /// transform's rotation.
    /// </summary>
    public FinishPlatformHandler GenerateFinishLine(Transform relativeTransform)
    {
        finishPlatform.gameObject.SetActive(true);
        finishPlatform.transform.position = CalculateFinalTargetPosition(relativeTransform);
        finishPlatform.transform.rotation = relativeTransform.rotation;
        return finishPlatform;
    }

    //handle in minigame
    public void SegmentStarted()
    {
        // The next GenerateSegment stamps this count onto the level it creates.
        CurrentSegmentNumber++;
    }

    /// <summary>
    /// Builds a level below and ahead of relativeTransform, keeping the previous one as
    /// PassedLevel, then lays out its curve with UpdateLevel.
    /// </summary>
    public void GenerateSegment(Transform relativeTransform, bool isShort = false)
    {
        if (CurrentLevel != null)
            PassedLevel = CurrentLevel;
        CurrentLevel = new Level();
        CurrentLevel.LevelNumber = CurrentLevelNumber;
        CurrentLevel.SegmentNumber = CurrentSegmentNumber;
        CurrentLevel.StartPosition = CalculateNextSegmentPosition(relativeTransform);
        CurrentLevel.StartRotation = relativeTransform.rotation;
        CurrentLevel.IsShort = isShort;
        RoadPart lastRoad = null;
        for (var i = 0; i < CurrentLevel.LevelRoadAmount; i++)
        {
            RoadPart road = MonoSingleton<ObjectPooler>.Instance.GetPooledObject<RoadPart>();
            road.name = $"RoadL{CurrentLevel.LevelNumber}-{i}";
            // Only the final piece gets the end material and the end flag; every other piece is
            // reset to default, which matters because pooled pieces may carry the end state from
            // earlier use.
            if (i == CurrentLevel.LevelRoadAmount - 1)
            {
                road.gameObject.GetComponent<Renderer>().sharedMaterial =
                    GameManager.Instance.Settings.EndOfTheRoadMaterial;
                road.SetEndOfTheRoad();
            }
            else
            {
                road.gameObject.GetComponent<Renderer>().sharedMaterial =
                    GameManager.Instance.Settings.DefaultRoadMaterial;
                road.SetEndOfTheRoad(false);
            }

            // Links pieces only within this level and resets firstRoad to its first piece, so the
            // bone cursor walks the new level next.
            if (i > 0)
                lastRoad.NextRoad = road;
            else
                firstRoad = road;
            lastRoad = road;
            CurrentLevel.Roads.Add(road);
            generatedRoads.Add(road);
            this.lastRoad = road;
            road.transform.SetParent(RoadParent);
        }

        UpdateLevel(CurrentLevel);
    }

    //instantiate first level in tranzit, preload for force boost
    public void GenerateSingleLevel()
    {
        // Level number comes from saved progress plus one, and the first level is placed at the
        // origin with no rotation.
        CurrentLevelNumber = SJUserDataManager.Instance.RoadLevel + 1;
        CurrentLevel = new Level();
        CurrentLevel.LevelNumber = CurrentLevelNumber;
        CurrentLevel.SegmentNumber = CurrentSegmentNumber;

        CurrentLevel.StartPosition = Vector3.zero;
        CurrentLevel.StartRotation = Quaternion.identity;
        RoadPart lastRoad = null;
        for (var i = 0; i < CurrentLevel.LevelRoadAmount; i++)
        {
            RoadPart road = MonoSingleton<ObjectPooler>.Instance.GetPooledObject<RoadPart>();
            road.name = $"RoadL{CurrentLevel.LevelNumber}-{i}";
            if (i == CurrentLevel.LevelRoadAmount - 1)
            {
                road.gameObject.GetComponent<Renderer>().sharedMaterial =
                    GameManager.Instance.Settings.EndOfTheRoadMaterial;
                road.SetEndOfTheRoad();
            }
            else
            {
                road.gameObject.GetComponent<Renderer>().sharedMaterial =
                    GameManager.Instance.Settings.DefaultRoadMaterial;
                road.SetEndOfTheRoad(false);
            }

            if (i > 0)
                lastRoad.NextRoad = road;
            else
                firstRoad = road;
            lastRoad = road;
            CurrentLevel.Roads.Add(road);
            generatedRoads.Add(road);
            this.lastRoad = road;
            road.transform.SetParent(RoadParent);
        }

        UpdateLevel(CurrentLevel);
    }

    public void GenerateBonusRings(Vector3 startingPos, Quaternion startingRot)
    {
        // The list is created on first use and appended to on later calls until cleanup clears it.
        bonusRings ??= new List<LevelUpRingPoolable>();

        roadIterator.position = startingPos;
        roadIterator.rotation = startingRot;

        var ringOffsetDistance = GameManager.Instance.Settings.BonusRingOffsetDistance;
        var distance = GameManager.Instance.Settings.DistancePerBonusRing;
        var maxDistortion = 2f;
        var maxDistortionStep = GameManager.Instance.Settings.MaxBonusRingDistortionStep;
        var amount = GameManager.Instance.Settings.BonusRingAmount;

        // The first ring sits ringOffsetDistance ahead of the start; each later ring is
        // DistancePerBonusRing further along the same straight line.
        roadIterator.position += roadIterator.forward * ringOffsetDistance;

        var distortion = 0f;
        for (var i = 0; i < amount; i++)
        {
            var ring = MonoSingleton<ObjectPooler>.Instance.GetPooledObject<LevelUpRingPoolable>();
            var pos = roadIterator.position;
            var rot = roadIterator.rotation;

            if (i == 0)
                distortion = 0;
            else
            {
                // Lateral offset is a random walk clamped to ±2; with steps of 0.5 it might go 0,
                // 0.4, 0.9, 1.4, 1.9, 2 (clamped), while the first ring stays centered.
                distortion += UnityEngine.Random.Range(-maxDistortionStep, maxDistortionStep);
                distortion = Mathf.Clamp(distortion, -maxDistortion, maxDistortion);
            }

            var ringOffset = Vector3.right * distortion;
            // The sideways offset plus half a unit of lift is rotated into the iterator's frame
            // before being added to its position.
            ring.transform.position = pos + (Vector3) (Matrix4x4.Rotate(rot) * (ringOffset + Vector3.up * .5f));
            ring.transform.rotation = rot;
            bonusRings.Add(ring);
            ring.Initialize();
            roadIterator.position += roadIterator.forward * distance;

            // The final ring is marked only after it has been initialized and the iterator has
            // moved on.
            if (i == amount - 1)
            {
                ring.SetFinalRing();
            }
        }
    }

    public void CleanUpBonusRings()
    {
        // Deactivates and clears the rings after one second.
        StartCoroutine(BonusRingsCleanUpRoutine(1f));
    }

    IEnumerator BonusRingsCleanUpRoutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (bonusRings != null)
        {
            foreach (var ring in bonusRings)
            {
                ring.Deactivate();
            }

            bonusRings.Clear();
        }
    }

    void UpdateLevel(Level level)
    {
        // Resets the noise walk and puts the iterator at the level start, so the layout depends
        // only on the start pose, the offset and the random turn signs.
        perlinMovement = Vector2.zero;
        roadIterator.position = level.StartPosition;
        roadIterator.rotation = level.StartRotation;
        var boneCount = 0;
        var totalBones = 0;
        foreach (var road in level.Roads)
        {
            // The total bone count across all pieces is needed first, so each bone's progress is a
            // fraction of the whole level.
            totalBones += road.innerParts.Count;
        }

        foreach (var road in level.Roads)
        {
            // boneCount is shared across all pieces so the curvature profile covers the whole level,
            // not each piece.
            AddCurvature(road, level.LevelNumber, totalBones, ref boneCount);
        }
        // After all pieces, the iterator's pose is the level's end.
        level.EndPosition = roadIterator.position;
        level.EndRotation = roadIterator.rotation;
        
        // Paths are generated only after every bone has its final pose.
        level.GeneratePaths();
    }

    void AddCurvature(RoadPart road, int levelNumber, int totalBones, ref int boneCount)
    {
        
        // Each piece draws its own random sign for each axis, so the bend direction can flip at
        // piece boundaries.
        Vector3 turnSigns = Vector3.one;
        turnSigns.x = UnityEngine.Random.value < .5f ? 1f : -1f;
        turnSigns.y = UnityEngine.Random.value < .5f ? 1f : -1f;
        turnSigns.z = UnityEngine.Random.value < .5f ? 1f : -1f;
        
        // The piece starts where the previous one ended; its last bones and this one's first bones
        // share that pose, keeping the road continuous.
        road.transform.position = roadIterator.position;
        road.transform.rotation = roadIterator.rotation;
        var curvature = GameDifficultyHandler.Curvature(levelNumber-1);
        for (var i = 0; i < road.innerParts.Count; i++)
        {
            var bone = road.innerParts[i];
            bone.position = roadIterator.position;
            bone.rotation = roadIterator.rotation;
            
            //curvature range
            var percent =  boneCount / (float) totalBones;
            float first = .2f, middle = .3f;
            float angle = 0f;
            //calculate section for segmenting
            var innerFirst = first + middle;
            var innerEnd = 1f - first - middle;
            // Bend strength follows the level's progress. Below 0.2 and above 0.8 the angle is
            // -90, giving a multiplier of 0 (straight). From 0.2 to 0.5 the lerp runs over 0..0.5:
            // at 0.35, inner is 0.7, the angle is 36 and the multiplier is about 0.79. Exactly 0.5
            // reaches 90, the full multiplier. From 0.5 to 0.8 the profile mirrors this: at 0.6
            // the angle is 54 and the multiplier is about 0.90.
            if (percent < first || percent > (1f - first))
            {
                angle = -90f;
            }
            else if(percent < innerFirst)
            {
                var inner = Mathf.InverseLerp(0, innerFirst, percent);
                angle = Mathf.Lerp(-90f, 90f, inner);
            } 
            else if (percent > innerEnd)
            {
                var inner = Mathf.InverseLerp(innerEnd, 1f, percent);
                angle = Mathf.Lerp(90f, -90f, inner);
            }
            else
            {
                angle = 90f;
            }
            // Sine of -90..90 degrees remapped from -1..1 to 0..1.
            var rangeMultiplier = Mathf.InverseLerp(-1f, 1f,Mathf.Sin(angle * Mathf.Deg2Rad));
            

            // Only bones from index 2 to Count-3 move and turn the iterator; the two bones at each
            // end keep the pose of their neighbor.
            if (i > 1 && i < road.innerParts.Count -2)
            {
                roadIterator.position += bone.forward * RoadSegmentDepth;
                // The same angle, combining noise, difficulty curvature and progress multiplier,
                // turns all three axes, each with its own random sign.
                var turnAngle = currentPerlin * curvature * rangeMultiplier;
                roadIterator.rotation *= Quaternion.Euler(turnSigns.x * turnAngle, turnSigns.y * turnAngle,
                    turnSigns.z * turnAngle);
                // Steps the noise sample once per bending bone, so the curve drifts smoothly along
                // the road.
                perlinMovement += PerlinIteration * PerlinIterationStrength;
            }
            boneCount++;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The getter has side effects. It starts at firstRoad when no bone is current, moves to the
    /// next piece at index 1 once the index passes Count-3, and returns null after the last piece.
    /// The next read then restarts from firstRoad. For a piece with 10 bones, indices 1 to 7 are
    /// served.
    /// </summary>
    public Transform CurrentBone
    {
        get
        {
            if (currentBone == null)
            {
                currentRoad = firstRoad;
            }

            if (currentBoneIndex > currentRoad.innerParts.Count - 3)
            {
                RoadPassed(currentRoad);
                currentRoad = currentRoad.NextRoad;
                currentBoneIndex = 1;
            }

            if (currentRoad != null)
            {
                currentBone = currentRoad.innerParts[currentBoneIndex];
                return currentBone;
            }

            currentBone = null;
            return null;
        }
    }

    /// <summary>
    /// Peeks one bone ahead without changing state, crossing into the next piece's bone 1 or
    /// returning null at the end. It relies on currentRoad having been set by a read of
    /// CurrentBone.
    /// </summary>
    public Transform NextBone
    {
        get
        {
            Transform bone = null;
            if (currentBoneIndex+1 > currentRoad.innerParts.Count - 3)
            {
                if (currentRoad.NextRoad != null)
                {
                    bone = currentRoad.NextRoad.innerParts[1];
                }
            }
            else
            {
                bone = currentRoad.innerParts[currentBoneIndex + 1];
            }

            return bone;
        }
    }

    /// <summary>
    /// Only increments; the move to the next piece happens on the next read of CurrentBone.
    /// </summary>
    public void AdvanceBoneIndex()
    {
        currentBoneIndex++;
    }

    private void RoadPassed(RoadPart road)
    {
    }
}
