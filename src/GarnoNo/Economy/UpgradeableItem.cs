using System;
using UnityEngine;

namespace GarnoNo.Economy
{
    // The player's state of one upgradeable item: its level, saved in PlayerPrefs under the
    // setup's Key, from 0 up to Setup.MaxLevel.
    [Serializable]
    public class UpgradeableItem<T> where T : UpgradeableItemSetup
    {
        public T Setup;

        private string SaveKey
        {
            get { return "UpgradeLevel_" + Setup.Key; }
        }

        public int CurrentLevel
        {
            get { return Mathf.Clamp(PlayerPrefs.GetInt(SaveKey, 0), 0, Setup.MaxLevel); }
            set { PlayerPrefs.SetInt(SaveKey, Mathf.Clamp(value, 0, Setup.MaxLevel)); }
        }

        // Called by the upgrade screen before use; the level is read from PlayerPrefs when asked, so
        // there is nothing to set up.
        public void Init()
        {
        }

        public bool IsCompleted()
        {
            return CurrentLevel >= Setup.MaxLevel;
        }

        public double GetCurrentPrice()
        {
            return IsCompleted() ? 0 : Setup.Prices[CurrentLevel];
        }
    }
}
