using System.Collections.Generic;
using GarnoNo;
using UnityEngine;

/// <summary>
/// This class changes road textures runtime.
/// </summary>
public class RoadTextureHandler : RGMonoBehaviour
{
    [SerializeField] Material roadMaterial;
    [SerializeField] Material endRoadMaterial;

    List<RoadPattern> roadPatterns
    {
        get { return MonoSingleton<MarketManager>.Instance.RoadPatternMarketList; }
    }

    void Update()
    {
        HandleEndRoadEmission();
    }

    void HandleEndRoadEmission()
    {
        float pingPongTime = Mathf.PingPong(Time.time, .6f);
        float emissionMultiplier = Mathf.Lerp(0, 1.5f, pingPongTime / .6f);
        Color color = endRoadMaterial.color;
        endRoadMaterial.SetColor("_EmissionColor", color * emissionMultiplier);
    }

    public void SetRoadPattern(RoadPattern pattern)
    {
        if (pattern != null)
        {
            // Changes shared material assets, so every road using them updates at once.
            roadMaterial.mainTexture = pattern.RoadTexture;
            endRoadMaterial.mainTexture = pattern.EndRoadTexture;
        }
        else
        {
            Debug.LogError("Null road pattern recieved...");
        }
    }
}
