/*
 * Shows the selected upgrade's name, description, price and next level, and switches between a
 * normal upgrade button and a watch-ad button. UpdateUI stores the upgrade, fills the texts and
 * reapplies the current WatchAd mode. It then updates the highlight, which reads the interactable
 * flags the button step has just set. Taps are reported through OnWatchRewardedAd and OnUpgrade,
 * whose flag is true for the ad path.
 */
using System;
using System.Collections;
using GarnoNo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = System.Object;

namespace GarnoNo.Upgrade
{
  public class TabDetail : RGMonoBehaviour
  {
    public UpgradeUserDetail UpgradeDetails { get; set; }

    [SerializeField] private Image tabLine;

    [SerializeField] private TMPro.TextMeshProUGUI levelText;
    [SerializeField] private TMPro.TextMeshProUGUI typeText;
    [SerializeField] private TMPro.TextMeshProUGUI typeDescText;
    [SerializeField] private TMPro.TextMeshProUGUI feeText;
    [SerializeField] private Button upgradeButton;
    [SerializeField] private Button upgradeWithAdButton;

    public UnityAction<TabDetail, bool> OnUpgrade;
    public UnityAction OnWatchRewardedAd;

    /// <summary>
    /// A lasting ad-button mode: UpdateUI passes it back into ChangeUpgradeButton, so it holds
    /// until ChangeUpgradeButton is called with false.
    /// </summary>
    public bool WatchAd = false;

    public void UpdateUI(double currentOwned, UpgradeUserDetail upgradeDetails)
    {
      UpgradeDetails = upgradeDetails;
      tabLine.color = upgradeDetails.Setup.ThemeColor;
      upgradeButton.image.color = upgradeDetails.Setup.ThemeColor;

      typeText.text = String.Format("{0}", upgradeDetails.Setup.Name);
      // The description's {0} gets CurrentLevel * 10, so level 3 shows 30.
      typeDescText.text = String.Format(upgradeDetails.Setup.Description, upgradeDetails.CurrentLevel * 10);

      feeText.text = String.Format("{0}",
        upgradeDetails.IsCompleted() ? "-" : upgradeDetails.GetCurrentPrice().AbbrivateNum());

      // Shows the next level, e.g. CurrentLevel 2 gives "Level 3", or MAX once completed.
      levelText.text = String.Format("{0}",
        upgradeDetails.IsCompleted() ? "MAX" : "Level " + (upgradeDetails.CurrentLevel + 1));

      ChangeUpgradeButton(WatchAd, currentOwned, upgradeDetails);
      UpdateHighlight();
    }

    public void ChangeUpgradeButton(bool watchAd, double currentOwned, UpgradeUserDetail upgradeDetails)
    {
      WatchAd = watchAd;
      if (WatchAd)
      {
        upgradeButton.interactable = false;
        upgradeButton.gameObject.SetActive(false);

        upgradeWithAdButton.gameObject.SetActive(true);
        upgradeWithAdButton.interactable = true;
      }
      else if (currentOwned >= upgradeDetails.GetCurrentPrice() && !UpgradeDetails.IsCompleted())
      {
        upgradeButton.gameObject.SetActive(true);
        upgradeButton.interactable = true;
        upgradeWithAdButton.interactable = false;
        upgradeWithAdButton.gameObject.SetActive(false);
      }
      else
      {
        upgradeButton.gameObject.SetActive(true);
        upgradeButton.interactable = false;
        upgradeWithAdButton.interactable = false;
        upgradeWithAdButton.gameObject.SetActive(false);
      }
    }

    public void OnUpgradeButtonTap()
    {
      if (OnUpgrade != null)
      {
        OnUpgrade(this, false);
      }
    }

    public void OnUpgradeWithAdButtonTap()
    {
      if (OnWatchRewardedAd != null)
      {
        OnWatchRewardedAd();
      }

      // The ad callback fires before OnUpgrade, which receives true for this path.
      if (OnUpgrade != null)
      {
        OnUpgrade(this, true);
      }
    }

    public void UpdateHighlight()
    {
      if (upgradeButton.interactable || upgradeWithAdButton.interactable)
      {
        StartHighlight();
      }
      else
      {
        StopHighlight();
      }
    }

    public void StartHighlight()
    {
      // With highlighting disabled, neither start nor stop changes any colors.
      if (!UpgradeDetails.Setup.HighlightEnabled)
        return;
      // Stops any running tween first, so only one HighlightAnim runs at a time.
      StopHighlight();

      // Ping-pongs between the theme color and that color times HighlightColor; iTween calls
      // UpdateColor by name on each update.
      iTween.ValueTo(gameObject, new Hashtable
      {
        {"name", "HighlightAnim"},
        {"from", UpgradeDetails.Setup.ThemeColor},
        {"to", UpgradeDetails.Setup.ThemeColor * UpgradeDetails.Setup.HighlightColor},
        {"time", UpgradeDetails.Setup.HighlightSpeed},
        {"easetype", UpgradeDetails.Setup.HighlightEaseType},
        {"looptype", "pingPong"},
        {"onUpdate", "UpdateColor"}
      });
    }

    void UpdateColor(Color color)
    {
      upgradeButton.image.color = color;
      if (upgradeWithAdButton != null)
        upgradeWithAdButton.image.color = color;
    }

    public void StopHighlight()
    {
      if (!UpgradeDetails.Setup.HighlightEnabled)
        return;
      iTween.StopByName(gameObject, "HighlightAnim");

      upgradeButton.image.color = UpgradeDetails.Setup.ThemeColor;
      upgradeWithAdButton.image.color = UpgradeDetails.Setup.ThemeColor;
    }
  }
}
