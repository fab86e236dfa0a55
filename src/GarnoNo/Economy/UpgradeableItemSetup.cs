using System;
using System.Collections.Generic;

namespace GarnoNo.Economy
{
    // Designer data of an item bought level by level. Subclass it for the item's own data.
    [Serializable]
    public class UpgradeableItemSetup
    {
        // Names the saved level (PlayerPrefs "UpgradeLevel_" + Key); unique per item.
        public string Key;

        // Prices[i] buys level i + 1 from level i; the item is complete at level Prices.Count.
        public List<double> Prices = new List<double>();

        public int MaxLevel
        {
            get { return Prices == null ? 0 : Prices.Count; }
        }
    }
}
