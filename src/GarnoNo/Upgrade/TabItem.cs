/*
 * One tab button in the upgrade screen, sized and tinted by whether it is the active tab.
 * TabChanged sets the height to 96 for the active tab and 86 otherwise, either animated over 0.1 s
 * or at once, and blocks input on the active tab. Inactive tabs told to highlight pulse their
 * color and show a notification icon. Taps on inactive, enabled tabs go to onTabChange.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using GarnoNo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GarnoNo.Upgrade
{
  public class TabItem : RGMonoBehaviour
  {
    [SerializeField] private Image tabImage;
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private GameObject notificationIcon;

    public UnityAction<TabItem> onTabChange;

    public bool IsActiveTab { get; set; }
    /// <summary>
    /// Position in the owner's list, compared with the index passed to TabChanged.
    /// </summary>
    public int Index { get; set; }

    private UpgradeInfo setupDetails;

    public void CompleteSetup(UpgradeInfo setupDetails)
    {
      this.setupDetails = setupDetails;
      image.color = setupDetails.ThemeColor;
      tabImage.sprite = setupDetails.TabIcon;
    }

    public void TabChanged(int currentTab = 0, bool withAnimation = true)
    {
      IsActiveTab = currentTab == Index;
      // The active tab is opaque; the others are at 0.7 alpha.
      tabImage.color = tabImage.color.ChangeAlpha(IsActiveTab ? 1f : 0.7f);
      if (withAnimation)
      {
        // Stopping first keeps rapid taps from running two size tweens at once.
        iTween.StopByName(gameObject, "TabChangeAnimation");
        iTween.ValueTo(gameObject, new Hashtable
        {
          {"name", "TabChangeAnimation"},
          {"from", rectTransform.sizeDelta.y},
          {"to", IsActiveTab ? 96f : 86f},
          {"time", 0.1f},
          {"easetype", IsActiveTab ? iTween.EaseType.easeInSine : iTween.EaseType.easeOutSine},
          {"onUpdate", "OnTabChangeAnimation"}
        });
      }
      else
      {
        OnTabChangeAnimation(IsActiveTab ? 96f : 86f);
      }

      canvasGroup.interactable = !IsActiveTab;
    }

    /// <summary>
    /// iTween calls this by name from the onUpdate entry above, passing the tweened height.
    /// </summary>
    public void OnTabChangeAnimation(float newValue)
    {
      rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, newValue);
    }

    public void UpdateHighlight(bool canHighlight)
    {
      // The active tab never highlights, even when canHighlight is true.
      if (!IsActiveTab && canHighlight)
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
      if (!setupDetails.HighlightEnabled)
        return;
      StopHighlight();

      // Pulses from the current image color, which StopHighlight has just reset to the theme
      // color.
      iTween.ValueTo(gameObject, new Hashtable
      {
        {"name", "HighlightAnim"},
        {"from", image.color},
        {"to", image.color * setupDetails.HighlightColor},
        {"time", setupDetails.HighlightSpeed},
        {"easetype", setupDetails.HighlightEaseType},
        {"looptype", "pingPong"},
        {"onUpdate", "UpdateColor"}
      });

      notificationIcon.SetActive(true);
    }

    void UpdateColor(Color color)
    {
      image.color = color;
    }

    public void StopHighlight()
    {
      if (!setupDetails.HighlightEnabled)
        return;
      iTween.StopByName(gameObject, "HighlightAnim");

      image.color = setupDetails.ThemeColor;
      notificationIcon.SetActive(false);
    }

    /// <summary>
    /// Blocks taps without hiding the tab.
    /// </summary>
    public bool IsDisabled = false;

    public void OnTabTap()
    {
      if (!IsActiveTab && !IsDisabled)
      {
        onTabChange(this);
      }
    }

    public int GetId()
    {
      return setupDetails.Id;
    }

    public void Deactivate()
    {
      this.gameObject.SetActive(false);
    }

    public void Activate()
    {
      this.gameObject.SetActive(true);
    }
  }
}
