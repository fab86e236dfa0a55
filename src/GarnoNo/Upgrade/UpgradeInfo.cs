/*
 * Inspector-edited setup for one upgrade: its tab icon, texts, theme color and Id, and how its tab
 * and button pulse when highlighted.
 */
using System;
using GarnoNo.Economy;
using UnityEngine;

namespace GarnoNo.Upgrade
{
  [Serializable]
  public class UpgradeInfo : UpgradeableItemSetup
  {
    [Header("UI")] public Sprite TabIcon;

    public string Name;
    public string Description;
    public Color ThemeColor;
    public int Id;

    [Header("Highlight")] public bool HighlightEnabled = true;
    /// <summary>
    /// Multiplied into the theme color, so 0.8 dims each channel to 80%.
    /// </summary>
    public Color HighlightColor = new Color(0.8f, 0.8f, 0.8f);
    public float HighlightSpeed = 0.25f;
    public iTween.EaseType HighlightEaseType = iTween.EaseType.easeInOutSine;
  }
}
