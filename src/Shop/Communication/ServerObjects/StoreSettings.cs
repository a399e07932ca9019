/*
 * A serializable settings object with a public parameterless constructor. It holds a byte location
 * for each shop section, whether to show protection text, and a default protection time.
 */
using System;

namespace BoardKings.GUI.Shop.Communication.ServerObjects
{
    [Serializable]
    public class StoreSettings
    {
        public StoreSettings() { }

        public byte SpecialOfferLocation { get; set; }
        public byte GemPackagesLocation { get; set; }
        public byte RollPackagesLocation { get; set; }
        public byte CoinPackagesLocation { get; set; }
        public byte BundlePackagesLocation { get; set; }
        public bool ShowProtectionText { get; set; }
        public int DefaultProtectionTime { get; set; }
    }
}
