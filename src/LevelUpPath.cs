/*
 * Holds a bonus-stage movement path and the pooled rings placed along it; GenerateRings fills the
 * rings from the path nodes and CleanUp deactivates them.
 */
using System.Collections.Generic;
using GarnoNo;
using UnityEngine;

public class LevelUpPath
{
	public MovementPath Path;
	public List<LevelUpRingPoolable> Rings;


	public LevelUpPath()
	{
		Rings = new List<LevelUpRingPoolable>();
		Path = new MovementPath();
	}

	/// <summary>
	/// Removes the spheres on this path
	/// </summary>
	public void CleanUp()
	{
		foreach (var ring in Rings)
		{
			ring.Deactivate();
		}
	}

	public void GenerateRings()
	{
		float delay = 0f;
		float step = 0.1f;

		// Nodes within 8 of either end get no ring, and only odd indices do: with 30 nodes, rings
		// go on 9, 11, … 19, six in all.
		for (int i = 8; i < Path.PathPositionNodes.Count - 1 - 8; i++)
		{
			if(i%2 == 0)
				continue;
			
			var ring = MonoSingleton<ObjectPooler>.Instance.GetPooledObject<LevelUpRingPoolable>();

			var pos = Path.PathPositionNodes[i];
			var rot = Path.PathRotationNodes[i];

			// The offset is rotated into the node's frame, putting each ring at the ball's x
			// position and half a unit up relative to the path.
			ring.transform.position = pos 
			                          + (Vector3) (Matrix4x4.Rotate(rot) * (Vector3.right * MonoSingleton<GameManager>.Instance.BallXPos + Vector3.up * 0.5f)); 
			
			ring.transform.rotation = rot;

			Rings.Add(ring);

			// Each ring grows in 0.1 s after the previous one, so the sixth starts at 0.5 s.
			ring.Initialize(delay);
			
			delay += step;
		}
	}
}
