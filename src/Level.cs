/*
 * Holds one level's roads and builds from them the path the ball follows and the nodes that carry
 * rings. GeneratePaths must run after Roads is filled: it thins the road bones into MovementPath,
 * samples RingPath from that at fixed spacing, then spawns pooled rings on RingPath. CircleAppear
 * animates those rings in, and CleanUp later returns roads and rings to the pooler. End position
 * and rotation give where the next level begins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarnoNo;
using UnityEngine;
using Random = UnityEngine.Random;

public class Level
{
    #region References

    /// <summary>
    /// Roads are walked in list order when the paths are built, so their order sets the order of
    /// the path.
    /// </summary>
    public List<RoadPart> Roads;

    /// <summary>
    /// The Path that the player will go 
    /// </summary>
    public List<Transform> MovementPath;

    /// <summary>
    /// The Nodes that an object will be located 
    /// </summary>
    public List<Transform> RingPath;

    /// <summary>
    /// Rings spawned by CircleGenerate, kept so CircleAppear can animate them and CleanUp can
    /// return them to the pool.
    /// </summary>
    private List<CirclePoolable> rings;
    
    
    #endregion



    public Vector3 StartPosition, EndPosition;
    public Quaternion StartRotation, EndRotation;


    public int LevelNumber, SegmentNumber;
    
    private bool isGenerate;


    /// <summary>
    /// Non pitched level, they have half amount of roads
    /// </summary>
    public bool IsShort;
    public int LevelRoadAmount
    {
        // Integer division: a road amount of 5 gives 2 roads for a short level.
        get { return MonoSingleton<GameManager>.Instance.Settings.LevelRoadAmount / (IsShort ? 2: 1);  }
    }

    public Level()
    {
        Roads = new List<RoadPart>();
        MovementPath = new List<Transform>();
        RingPath = new List<Transform>();
        rings = new List<CirclePoolable>();
    }

    public Matrix4x4 EndPosRotation{get { return Matrix4x4.Rotate(EndRotation); }}
    public Vector3 NextLevelStartPosition
    {
        get
        {
            // A Vector4 built from three values has w = 0, so the matrix only rotates it: the
            // offset is EndRotation's forward direction times NextLevelDistance. With identity
            // rotation, EndPosition (0, 0, 50) and a distance of 100, the next level starts at (0,
            // 0, 150).
            Vector3 offset = EndPosRotation * new Vector4(
                                 0f, 0f, 
                                 MonoSingleton<GameManager>.Instance.Settings.NextLevelDistance);


            return EndPosition + offset;
        }
    }
    public Quaternion NextLevelStartRotation
    {
        get
        {
            return EndRotation;
        }
    }

    private int bonesPerObstacle
    {
        get { return MonoSingleton<GameManager>.Instance.Settings.BonesPerObstacle; }
    }
    private int ringStartOffset
    {
        get { return MonoSingleton<GameManager>.Instance.Settings.RingStartOffset; }
    }
    #region Level Up Stuffs

    /// <summary>
    /// Clears all of the movement and the ring paths
    /// Plus destroys the road
    /// </summary>
    public void CleanUp()
    {
        // Level is not a MonoBehaviour, so the coroutine is hosted on the RoadFactory singleton.
        MonoSingleton<RoadFactory>.Instance.StartCoroutine(CleanUpRoutine());
    }

    IEnumerator CleanUpRoutine()
    {
        // Roads and rings stay where they are for one second before being moved under the pooler
        // and deactivated.
        yield return new WaitForSeconds(1f);
            
        foreach (var road in Roads)
        {
            road.transform.SetParent(MonoSingleton<ObjectPooler>.Instance.transform);
            road.Deactivate();
        }

        foreach (var ring in rings)
        {
            ring.transform.SetParent(MonoSingleton<ObjectPooler>.Instance.transform);
            ring.Deactivate();
        }
    }

    public void CircleGenerate()
    {
        var settings = MonoSingleton<GameManager>.Instance.Settings;

        // Index is LevelNumber - 1, so level 1 reads difficulty entry 0.
        float ringChance = GameDifficultyHandler.RingDifficulty(LevelNumber - 1); 

        int min = 1;
        // Starting above min forces a ring on the first node that is not skipped.
        int nodesSinceRing = min + 1;

        // Skipped nodes count neither as rings nor toward nodesSinceRing; with 2 skips the first
        // ring sits on RingPath[2].
        int skipCount = MonoSingleton<GameManager>.Instance.Settings.InitialRingSkipCount;

        for (int i = 0; i < RingPath.Count; i++)
        {
            var node = RingPath[i];
            // The last node always gets a ring.
            var isLastNode = i == RingPath.Count-1;

            if (skipCount > 0)
            {
                skipCount--;
                continue;
            }

            // After a ring, nodesSinceRing drops to 0, so the next node needs the random roll; a miss raises
            // nodesSinceRing past min and forces a ring two nodes later.
            if (isLastNode || nodesSinceRing > min || Random.value < ringChance)
            {
                var circle = MonoSingleton<ObjectPooler>.Instance.GetPooledObject<CirclePoolable>();
                circle.CircleRingHandler.SetPosT(Random.value);

                var buffer = 1.3f;
                // The ring is lifted along the node's up axis by 1.3 plus the ring's own height,
                // so larger rings are raised further.
                circle.transform.position = node.position + node.up * (buffer + GameDifficultyHandler.RingSize(LevelNumber - 1).y);
                circle.transform.rotation = node.rotation;

                circle.Torus.transform.localScale = GameDifficultyHandler.RingSize(LevelNumber-1);

                // A second roll against the level's movement chance decides whether this ring
                // moves.
                if (Random.value < GameDifficultyHandler.RingMovement(LevelNumber - 1))
                {
                    circle.StartMoving();
                }


                rings.Add(circle);

                circle.transform.SetParent(MonoSingleton<RoadFactory>.Instance.RingParent);

                // Rings of segment 0 start at zero scale so CircleAppear can grow them in; rings
                // in other segments keep their scale.
                if (SegmentNumber == 0)
                {
                    circle.transform.localScale = Vector3.zero;
                }

                nodesSinceRing = 0;
            }
            else
                nodesSinceRing += 1;
        }
    }


    public void CircleAppear()
    {
        var totalAnimTime = 0f;
        var circleAnimRate = 0.2f;
        foreach (var ring in rings)
        {
            // Each ring starts 0.2 s after the previous one, so ring k begins at 0.2k seconds and
            // finishes 0.5 s later.
            iTween.ScaleTo(ring.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", totalAnimTime, "easetype", iTween.EaseType.easeOutBack));
            totalAnimTime += circleAnimRate;
        }
    }

    public void GeneratePaths()
    {
        // Order matters: RingPath indexes MovementPath, and CircleGenerate walks RingPath.
        GenerateMovementPath();
        GenerateRingBoneList();

        CircleGenerate();
    }

    private void GenerateMovementPath()
    {
        MovementPath = new List<Transform>();
        int counter = 0;
        int stayAwayFromStartCount = 8;
        foreach (var road in Roads)
        {
            // Bones 0 and 1 and the last two of each road are never used; for 12 bones that leaves
            // indices 2 through 9.
            int maxBoneIndex = road.innerParts.Count - 2;
            for (int i = 2; i < maxBoneIndex; i++)
            {
                var bone = road.innerParts[i];

                // counter runs across all roads, so only the first 8 usable bones of the whole
                // level are dropped, not 8 per road; two roads of 12 bones give 16 usable bones
                // and a MovementPath of 8.
                if (counter++ < stayAwayFromStartCount)
                    continue;
                
                MovementPath.Add(bone);
            }
        }
    }

    private void GenerateRingBoneList()
    {
        RingPath = new List<Transform>();

        // Integer division; with 100 movement nodes, an offset of 20 and 8 bones per obstacle this
        // gives 10, and the loop adds 9 nodes at 20, 28, … 84. Fewer movement nodes than the
        // offset add none, and BonesPerObstacle must not be zero.
        var ringCount = (MovementPath.Count - ringStartOffset) / bonesPerObstacle;

        for (int i = 0; i < ringCount - 1; i++)
        {
            var index = ringStartOffset + i * bonesPerObstacle;
            var bone = MovementPath[index];
            RingPath.Add(bone);
        }

    }

    static List<int[]> probabilityList = new List<int[]>()
    {
       new int[] {55, 30, 15, 0, 0},
       new int[] {40, 35, 20, 5, 0},
       new int[] {30, 35, 25, 10, 0},
       new int[] {25, 30, 30, 15, 0},
       new int[] {20, 35, 30, 14, 1},
       new int[] {20, 25, 35, 18, 2},
       new int[] {15, 20, 36, 25, 4},
    };

    #endregion
}
