/*
 * Pooled bonus-stage ring that holds a collectible sphere and can shatter into pieces. Init resets
 * its state when taken from the pool, and Initialize grows it in; collecting it adds currency and
 * runs a grow effect, with the final ring breaking apart under slowed time. Material changes show
 * success or failure, on the pieces once a ring is broken.
 */
using System.Collections;
using GarnoNo;
using UnityEngine;

public class LevelUpRingPoolable : PoolableObject
{
	[SerializeField] private LevelUpSphere sphere;

	[SerializeField] private MeshRenderer[] pieces;

	[SerializeField] private Renderer renderer;

	[SerializeField] private Material defaultMaterial;

	[SerializeField] private Material successMaterial;

	[SerializeField] private Material failMaterial;

	[SerializeField] private Transform rubyMesh;

	/// <summary>
	/// These properties read GameSettings on each access, so edits to the settings asset apply
	/// without respawning rings.
	/// </summary>
	private float bnsRngScaleTimeScale
	{
		get { return MonoSingleton<GameManager>.Instance.Settings.BnsRngScaleTimeScale; }
	}

	private float bnsRngScaleAnimTime
	{
		get { return MonoSingleton<GameManager>.Instance.Settings.BnsRngScaleAnimTime; }
	}
	private float bnsRngShatterAnimTime
	{
		get { return MonoSingleton<GameManager>.Instance.Settings.BnsRngShatterAnimTime; }
	}
	private float bnsRngShatterAmount
	{
		get { return MonoSingleton<GameManager>.Instance.Settings.BnsRngShatterAmount; }
	}
	private float bnsRngScaleAmountPerFrame
	{
		get { return MonoSingleton<GameManager>.Instance.Settings.BnsRngScaleAmountPerFrame; }
	}
	private float bnsRngBrokenScaleAmountPerFrame
	{
		get { return MonoSingleton<GameManager>.Instance.Settings.BnsRngBrokenScaleAmountPerFrame; }
	}


	public bool IsFinalRing;


	public void SetFinalRing()
	{
		IsFinalRing = true;
		// The final ring's ruby is drawn at double size; Init sets it back to normal for reuse.
		rubyMesh.localScale = Vector3.one * 2f;
	}

	public void OnBonusRingCollected()
	{
		if (IsFinalRing)
		{
			// The final ring adds 3 currency; any other ring adds 1.
			SJUserDataManager.Instance.Currency += 3;
			SoundManager.PlaySound(AudioTypes.CollectEndRuby);
		}
		else
		{
			SJUserDataManager.Instance.Currency += 1;
			SoundManager.PlaySound(AudioTypes.CollectRuby);
		}
		StartCoroutine(BonusCollectedEffectRoutine());
	}
    
	public void BreakRing()
	{
		// The whole mesh is hidden and the pieces are shown in its place, each nudged by a random
		// offset of up to BnsRngShatterAmount.
		renderer.enabled = false;
		foreach (var piece in pieces)
		{
			piece.enabled = true;
			piece.transform.Translate(Random.insideUnitSphere * bnsRngShatterAmount);
		}
	}

	public void ChangeMaterialSuccess()
	{
		// Final rings take the color on their pieces, other rings on the whole mesh.
		if (IsFinalRing)
		{
			ChangeMaterialPieces(successMaterial);
		}
		else
		{
			ChangeMaterial(successMaterial);
		}
	}
    
	public void ChangeMaterialFail()
	{
		// Only the pieces are recolored, and they are visible only after BreakRing has enabled
		// them.
		ChangeMaterialPieces(failMaterial);
	}

	private void ChangeMaterial(Material mat)
	{
		// sharedMaterial swaps the material asset on the renderer without creating a per-object
		// copy.
		renderer.sharedMaterial = mat;
	}

	private void ChangeMaterialPieces(Material mat)
	{
		foreach (var piece in pieces)
		{
			piece.sharedMaterial = mat;
		}
	}

	public void RingFall()
	{
		StartCoroutine(RingFallRoutine());
	}

	private IEnumerator RingFallRoutine()
	{
		// Gravity is added per frame, not per second, so the drop depends on frame rate: at 60 fps
		// the 2 s give 120 frames and a fall of 0.0008 × 7260 ≈ 5.8 units along each piece's local
		// down.
		var gravity = 0.0008f;
		var velocity = 0f;
		var animTime = 2f;
		while (animTime > 0)
		{
			animTime -=Time.deltaTime;
			velocity += gravity;
			foreach (var piece in pieces)
			{
				piece.transform.Translate(0, -velocity, 0);
			}
			yield return null;
		}
	}

	private IEnumerator BonusCollectedEffectRoutine()
	{
		if (IsFinalRing)
		{
            BreakRing();
			// Slows the whole game to BnsRngScaleTimeScale for the shatter, and the loop counts
			// unscaled time so the effect lasts the full BnsRngShatterAnimTime in real seconds.
			Time.timeScale = bnsRngScaleTimeScale;
			float animationTime = bnsRngShatterAnimTime;
			while (animationTime > 0)
			{
				animationTime -= Time.unscaledDeltaTime;
				// Growth is per frame: at 60 fps a one-second shatter with 1.05 multiplies the
				// scale by about 18.7.
				transform.localScale *= bnsRngBrokenScaleAmountPerFrame;
				transform.Translate(new Vector3(0, 0, MonoSingleton<GameManager>.Instance.Settings.BonusStageMovementSpeed * TimeManager.DeltaTime));
				yield return null;
			}
			// The time scale is set back to 1, not to whatever it was before the effect.
			Time.timeScale = 1;
		}
		else
		{
            float animationTime = bnsRngScaleAnimTime;
			while (animationTime > 0)
			{
				animationTime -= Time.deltaTime;
				// Also per frame: 0.5 s at 60 fps with 1.2 is 30 frames, about 237 times the
				// starting scale.
				transform.localScale *= bnsRngScaleAmountPerFrame;
				transform.Translate(new Vector3(0, 0, MonoSingleton<GameManager>.Instance.Settings.BonusStageMovementSpeed * TimeManager.DeltaTime));
				yield return null;
			}
		}
	}
    
	public override void CleanUp()
	{
	}

	public override void Init()
	{
		// Clears what a previous use may have changed: the final flag, the sphere's active state,
		// the enlarged ruby and the success or fail materials.
		IsFinalRing = false;
        sphere.gameObject.SetActive(true);
		rubyMesh.localScale = Vector3.one;
		ChangeMaterial(defaultMaterial);
		ChangeMaterialPieces(defaultMaterial);
	}

	public bool IsSphereActive()
	{
		// Reads the sphere's own active flag, which Init sets back to true.
		return sphere.gameObject.activeSelf;
	}
    
	public void Initialize(float delay = 0f)
	{
		// Starts invisible at zero scale, with the whole mesh shown and the pieces hidden and back
		// at their local origin.
		transform.localScale = Vector3.zero;
		renderer.enabled = true;
		
		foreach (var piece in pieces)
		{
			piece.transform.localPosition = Vector3.zero;
			piece.enabled = false;
		}
		 // Grows to GameDifficultyHandler's ring size for the current level over 0.5 s, after the
		 // given delay.
		 iTween.ScaleTo(gameObject,iTween.Hash("scale",GameDifficultyHandler.RingSize(MonoSingleton<GameManager>.Instance.CurrentLevelNumber),"time",0.5f,"delay",
		    delay,"easetype",iTween.EaseType.easeOutBack));
	}
}
