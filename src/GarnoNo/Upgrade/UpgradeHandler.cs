/*
 * Builds the upgrade screen's tab row from UpgradeManager's list. It keeps the tabs and the shared
 * TabDetail panel in step with the player's currency and chosen tab. Tabs are created in list
 * order, so a tab's Index equals its position in UpgradeInfo, and the loops here rely on that
 * match. The selected index is saved to PlayerPrefs and restored in Awake and OnEnable. Upgrade
 * taps from the panel are turned into the upgrade's Id and passed on through OnUpgrade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarnoNo;
using UnityEngine;
using UnityEngine.Events;

namespace GarnoNo.Upgrade
{
  public class UpgradeHandler : RGMonoBehaviour
  {
    private double ownedAmount;

    public double OwnedAmount
    {
      get { return ownedAmount; }

      set
      {
        // Changes under 0.1 are ignored; e.g. going from 100 to 100.05 does not refresh.
        if (Math.Abs(ownedAmount - value) < 0.1)
          return;

        ownedAmount = value;
        // An inactive screen is not refreshed here; OnEnable refreshes it when it is shown.
        if (gameObject.activeInHierarchy)
          CurrencyUpdated();
      }
    }

    public int TabCount
    {
      get { return tabList.Count; }
    }

    [SerializeField] private TabDetail tabDetail;
    [SerializeField] private GameObject tabObject;
    [SerializeField] private Transform tabParent;
    public UnityAction<int, bool> OnUpgrade;
    public UnityAction<int> OnTabChange;
    public UnityAction OnWatchRewarded;

    private static string lastTabKey = "LastTabIndexKey";
    private int lastSelectedIndex;
    private List<TabItem> tabList;

    private bool isTutorial;
    /// <summary>
    /// Tab whose panel shows the watch-ad button; -1 means none.
    /// </summary>
    private int tabIndexWithFreeUpgradeBtn = -1;
    

    void Awake()
    {
      tabList = new List<TabItem>();
      foreach (UpgradeUserDetail upgradeUserDetail in MonoSingleton<UpgradeManager>.Instance.UpgradeInfo)
      {
        upgradeUserDetail.Init();
        var newTabItem = UnityEngine.Object.Instantiate(tabObject).GetComponent<TabItem>();
        newTabItem.transform.SetParent(tabParent, false);
        newTabItem.onTabChange += OnTabChangeEvent;
        newTabItem.transform.localScale = Vector3.one;
        // Index is read before Add, so tabs get 0, 1, 2 in list order.
        newTabItem.Index = tabList.Count;
        newTabItem.CompleteSetup(upgradeUserDetail.Setup);
        tabList.Add(newTabItem);
      }

      // Restores the last chosen tab, or 0 if none was saved.
      lastSelectedIndex = PlayerPrefs.GetInt(lastTabKey, 0);
      ChangeTabManually(lastSelectedIndex);
      CurrencyUpdated();
    }

    void Start()
    {
      tabDetail.OnUpgrade += OnUpgradeItem;
      tabDetail.OnWatchRewardedAd += OnWatchRewarded;
    }

    public void CurrencyUpdated()
    {
      UpdateTabDetailPanel();
      var i = 0;

      foreach (var tabItem in tabList)
      {
        var item = MonoSingleton<UpgradeManager>.Instance.UpgradeInfo[i];
        // A tab pulses when its next level is affordable and not yet maxed.
        tabItem.UpdateHighlight(item.GetCurrentPrice() <= OwnedAmount && !item.IsCompleted());
        i++;
      }
    }

    public void OnEnable()
    {
      lastSelectedIndex = PlayerPrefs.GetInt(lastTabKey, 0);
      ChangeTabManually(lastSelectedIndex);
      CurrencyUpdated();
    }

    public void ChangeTabManually(int index)
    {
      foreach (var tabItem in tabList)
      {
        tabItem.TabChanged(index, false);
      }

      UpdateTabDetailPanel();
    }

    public void OnTabChangeEvent(TabItem itemSelected)
    {
      lastSelectedIndex = itemSelected.Index;
      PlayerPrefs.SetInt(lastTabKey, lastSelectedIndex);
      var i = 0;

      foreach (var tabItem in tabList)
      {
        tabItem.TabChanged(itemSelected.Index, true);
        var item = MonoSingleton<UpgradeManager>.Instance.UpgradeInfo[i];
        tabItem.UpdateHighlight(item.GetCurrentPrice() <= OwnedAmount && !item.IsCompleted());
        i++;
      }

      // ChangeUpgradeButton stores the mode in TabDetail.WatchAd, and UpdateTabDetailPanel below
      // reuses it.
      if (itemSelected.Index == tabIndexWithFreeUpgradeBtn)
      {
        tabDetail.ChangeUpgradeButton(true, ownedAmount, MonoSingleton<UpgradeManager>.Instance.UpgradeInfo[lastSelectedIndex]);
      }
      else
      {
        tabDetail.ChangeUpgradeButton(false, ownedAmount, MonoSingleton<UpgradeManager>.Instance.UpgradeInfo[lastSelectedIndex]);
      }
      
      UpdateTabDetailPanel();

      if (OnTabChange != null)
      {
        OnTabChange(lastSelectedIndex);
      }
    }

    public void OnUpgradeItem(TabDetail itemUpgraded, bool isFree)
    {
      // Any upgrade tap marks the upgrade tutorial as done.
      PlayerPrefs.SetInt("UpgradeTutorialKey", 1);
      if (OnUpgrade != null)
      {
        // Passes the upgrade's Id, not the tab index.
        OnUpgrade(
          MonoSingleton<UpgradeManager>.Instance.UpgradeInfo.List.ElementAt(lastSelectedIndex).Setup.Id, isFree);
      }
    }

    public void UpdateTabDetailPanel()
    {
      tabDetail.UpdateUI(OwnedAmount, MonoSingleton<UpgradeManager>.Instance.UpgradeInfo[lastSelectedIndex]);
    }

    public void HideTabWithId(int id)
    {
      // Only the first tab with a matching id is hidden.
      foreach (TabItem tabItem in tabList)
      {
        if (tabItem.GetId() == id)
        {
          tabItem.Deactivate();
          break;
        }
      }
    }

    public void ShowWithId(int id)
    {
      foreach (TabItem tabItem in tabList)
      {
        if (tabItem.GetId() == id)
        {
          tabItem.Activate();
          break;
        }
      }
    }

    public void ChangeUpgradeButton(bool watchAd, int tabIndex = -1)
    {
      // The index is stored even when watchAd is false, and OnTabChangeEvent checks only this
      // index. Calling with the default -1 clears it.
      tabIndexWithFreeUpgradeBtn = tabIndex;
      if (watchAd && lastSelectedIndex == tabIndex)
      {
        tabDetail.ChangeUpgradeButton(true, ownedAmount, MonoSingleton<UpgradeManager>.Instance.UpgradeInfo[lastSelectedIndex]);
      }
      else
      {
        tabDetail.ChangeUpgradeButton(false, ownedAmount, MonoSingleton<UpgradeManager>.Instance.UpgradeInfo[lastSelectedIndex]);
      }
      UpdateTabDetailPanel();
    }
  }
}
