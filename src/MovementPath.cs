/*
 * Stores a path as parallel lists of node positions and rotations copied from transforms, and
 * samples it by a normalized t. Evaluate writes the sampled pose into one hidden scratch Transform
 * and returns that same Transform on every call, so each call overwrites the previous result.
 * GetPreviousBouncePoint converts t to a node index, snaps it down to a bounce boundary, steps
 * back and returns the result as a new t.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MovementPath
{
    public List<Vector3> PathPositionNodes;

    public List<Quaternion> PathRotationNodes;

    private Transform resultIndicator;

    public MovementPath()
    {
        // Each MovementPath creates its own GameObject in the scene and hides it from the
        // hierarchy.
        resultIndicator = new GameObject().transform;
        resultIndicator.hideFlags = HideFlags.HideInHierarchy;
        resultIndicator.name = "PathResultIndicator";
    }

    public List<Transform> PathNodes
    {
        set
        {
            // Takes a snapshot of world positions and rotations. Moving the source transforms
            // afterwards does not change the path.
            PathPositionNodes = value.Select(o => o.position)
                .ToList();
            PathRotationNodes = value.Select(o => o.rotation)
                .ToList();
        }
    }

    public Transform Evaluate(float t)
    {
        if (PathPositionNodes.Count == 0)
        {
            return null;
        }

        if (PathPositionNodes.Count == 1)
        {
            resultIndicator.position = PathPositionNodes[0];
            resultIndicator.rotation = PathRotationNodes[0];
        }
        else if (PathPositionNodes.Count == 2)
        {
            resultIndicator.position = Vector3.Lerp(PathPositionNodes[0], PathPositionNodes[1], t);
            resultIndicator.rotation = Quaternion.Slerp(PathRotationNodes[0], PathRotationNodes[1], t);
        }
        else
        {
            // Mathf.Lerp clamps t to the range 0 to 1. With 5 nodes and t = 0.6, n = 2.4, so the
            // pose is sampled 40% of the way from node 2 to node 3. With t = 1, n = 4, which takes
            // the last-node branch.
            var n = Mathf.Lerp(0, PathPositionNodes.Count - 1, t);
            var node = Mathf.FloorToInt(n);

            if (node == PathPositionNodes.Count - 1)
            {
                resultIndicator.position = PathPositionNodes[PathPositionNodes.Count - 1];
                resultIndicator.rotation = PathRotationNodes[PathPositionNodes.Count - 1];
            }
            else
            {
                var nodeT = n - node;
                resultIndicator.position = Vector3.Lerp(PathPositionNodes[node], PathPositionNodes[node + 1], nodeT);
                resultIndicator.rotation = Quaternion.Slerp(PathRotationNodes[node], PathRotationNodes[node + 1], nodeT);
            }
        }

        return resultIndicator;
    }

    public float GetPreviousBouncePoint(float t, int bouncesToGoBack, int nodesPerBounce)
    {
        var nodeCount = PathPositionNodes.Count;
        // Example: 20 nodes, t = 0.5 and 4 nodes per bounce give n = 10, and integer division
        // gives bounce 2. Going back 1 bounce keeps 2, and 8/20 returns 0.4. Going back 2 bounces
        // gives 4/20 = 0.2. A nodesPerBounce of 0 throws DivideByZeroException.
        var n = Mathf.CeilToInt(Mathf.Lerp(0, nodeCount, t));
        var bounceAtNode = n / nodesPerBounce;
        bounceAtNode -= bouncesToGoBack - 1;
        // InverseLerp clamps the result to the range 0 to 1.
        return Mathf.InverseLerp(0, nodeCount, bounceAtNode * nodesPerBounce);
    }
}
