/*
 * Bunny population service contract. It tracks the bunny count, the next bunny score, the
 * collectible pool synced from the server and the resources claimed. Strange signals fire for
 * count changes, new resources, population events, and the start and end of avoid events.
 * StartPartyMode and EndPartyMode bracket party mode, with EndPartyMode returning a
 * PartyResourcesResult.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;
using BoardKings.Population.MaxScripts;

using strange.extensions.signal.impl;

using UnityEngine;

namespace BoardKings.Population
{
    public interface IPopulationService
    {
        /// <summary>
        /// A byte, so the count ranges from 0 to 255.
        /// </summary>
        byte NumberOfBunnies { get; set; }
        /// <summary>
        /// Nullable, so there can be no next bunny score.
        /// </summary>
        int? NextBunnyScore { get; set; }
        BKResource ServerSyncedCollectiblePool { get; }
        void SetCollectiblePool(BKResource fullPool, BKResource lastResourcesClaimed);
        BKResource ResourcesClaimed { get; }
        CollectBunniesResourcesType CurrentResourcesType { get; }
        
        Signal<int> BunniesAmountChanged { get; }
        Signal<BKResource> NewResourcesAdded { get; }
        Signal<PopulationEventType, Vector3?> EventStartedSignal { get; }
        /// <summary>
        /// The start and end avoid signals carry the same PopulationAvoidType and Transform pair.
        /// </summary>
        Signal<PopulationAvoidType, Transform> AviodEventStartedSignal { get; }
        Signal<PopulationAvoidType, Transform> AviodEventEndedSignal { get; }
        
        /// <summary>
        /// The nullable world position allows an event with no location.
        /// </summary>
        void EventStarted(PopulationEventType populationEventType, Vector3? worldPosition);
        void AviodEventStarted(PopulationAvoidType populationAvoidType, Transform transform);
        void AviodEventEnded(PopulationAvoidType populationAvoidType, Transform transform);

        void InitNumberOfBunnies(byte numberOfBunnies);
        void OnResourcesClaimed(BKResource resourceClaimed);
        void ResetResourcesClaimed();
        void NotifyResourcesClaimedSuccesfully();
        BunniesVisualSettings BunniesVisualSettings { get; set; }
        
        float TimeSinceLastClaim();

        void StartPartyMode();
        PartyResourcesResult EndPartyMode();
    }
}
