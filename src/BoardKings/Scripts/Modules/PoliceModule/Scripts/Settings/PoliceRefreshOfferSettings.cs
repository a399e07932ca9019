using System;
using BoardKings.Market.Model;
using BoardKings.Utils.SerializedDictionary;

namespace BoardKings.Police
{
    [Serializable]
    public class PoliceRefreshOfferSettings
    {
        public int TimeFromSessionStartSeconds { get; set; }
        public int TimeToPoliceOfferDisappearSeconds { get; set; }
    }
}
