/*
 * Holds the ordered, inspector-editable list of upgrades. The empty subclasses give the generic
 * list and item types concrete serializable forms. GetUpgradeWithId returns the first entry whose
 * Id matches, or null.
 */
using System;
using System.Collections.Generic;
using GarnoNo.Economy;
using UnityEngine;

namespace GarnoNo.Upgrade
{
  [Serializable]
  public class ReorderableUpgradeList : ReorderableList<UpgradeUserDetail>
  {
  }

  [Serializable]
  public class UpgradeUserDetail : UpgradeableItem<UpgradeInfo>
  {
  }
  
  public class UpgradeManager : MonoSingleton<UpgradeManager>
  {
    [Reorderable("Upgrade Details", true, true, true)] [SerializeField]
    public ReorderableUpgradeList UpgradeInfo;

    public UpgradeUserDetail GetUpgradeWithId(int id)
    {
      foreach (UpgradeUserDetail detail in UpgradeInfo.List)
      {
        if (detail.Setup.Id == id)
        {
          return detail;
        }
      }
      return null;
    }
  }
}
