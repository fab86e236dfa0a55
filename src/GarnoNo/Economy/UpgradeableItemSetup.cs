using System;
using System.Collections.Generic;

namespace GarnoNo.Economy
{
    /// <summary>
    /// Designer data of an item bought level by level. Subclass it for the item's own data.
    /// </summary>
    [Serializable]
    public class UpgradeableItemSetup
    {
        /// <summary>
        /// Names the saved level (PlayerPrefs "UpgradeLevel_" + Key); unique per item.
        /// </summary>
        public string Key;

        /// <summary>
        /// Prices[i] buys level i + 1 from level i; the item is complete at level Prices.Count.
        /// </summary>
        public List<double> Prices = new List<double>();

        public int MaxLevel
        {
            get { return Prices == null ? 0 : Prices.Count; }
        }
    }
}
