/*
 * Serializable pair of timings, in seconds, for the police refresh offer.
 */
using System;

namespace BoardKings.Police
{
    [Serializable]
    public class PoliceRefreshOfferSettings
    {
        public int TimeFromSessionStartSeconds { get; set; }
        public int TimeToPoliceOfferDisappearSeconds { get; set; }
    }
}
