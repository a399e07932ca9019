/*
 * Groups per-type claim counters with the total resources claimed from a party.
 */
using BoardKings.Economy;

namespace BoardKings.Population
{
    public class PartyResourcesResult
    {
        public ResourceClaims          PartyResourceClaims        { get; set; }
        public BKResource              TotalPartyResourcesClaimed { get; set; }
    }
    public struct ResourceClaims
    {
        public int TotalCoinClaims;
        public int TotalGemClaims;
        public int TotalEnergyClaims;

        /// <summary>
        /// A field-by-field copy of all three counters; since this is a struct, a plain assignment
        /// yields the same independent copy.
        /// </summary>
        public ResourceClaims Clone()
        {
            return new ResourceClaims()
            {
                TotalCoinClaims =   TotalCoinClaims,
                TotalEnergyClaims = TotalEnergyClaims,
                TotalGemClaims =    TotalGemClaims,
            };
        }
    }
}
