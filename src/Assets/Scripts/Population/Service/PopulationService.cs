/*
 * Tracks the bunny population count and the resources bunnies find, and passes population events
 * to listeners through signals created at post-construction. Each claim goes into either the
 * regular running total or the party running total, depending on whether party mode is on. The
 * claim is applied to the resources model at once and starts a server sync coroutine. Switching
 * the collection type between regular and party first sends the running total of the outgoing type
 * to the game server, and StartPartyMode and EndPartyMode rely on this. ResetResourcesClaimed
 * snapshots the regular totals, and NotifyResourcesClaimedSuccesfully later moves that snapshot
 * into session analytics.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Population
{
    using MaxScripts;

    public class PopulationService : IPopulationService
    {
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public IResourcesModel ResourcesModel { get; private set; }
        [Inject] public ILoginSettingsModel LoginSettingsModel { get; private set; }
        [Inject] public IGameServerMediatorService GameServerMediatorService { get; private set; }

        public Signal<int> BunniesAmountChanged { get; private set; }
        public Signal<PopulationEventType, Vector3?> EventStartedSignal { get; private set; }
        public Signal<PopulationAvoidType, Transform> AviodEventStartedSignal { get; private set; }
        public Signal<PopulationAvoidType, Transform> AviodEventEndedSignal { get; private set; }
        public Signal<BKResource> NewResourcesAdded { get; private set; }

        /// <summary>
        /// Assigning here goes through SetNewNumberOfBunnies, which fires a signal and sends
        /// analytics; use InitNumberOfBunnies to set a starting count silently.
        /// </summary>
        public byte NumberOfBunnies
        {
            get { return _numberOfBunnies; }
            set { SetNewNumberOfBunnies(value); }
        }

        public int? NextBunnyScore { get; set; }

        /// <summary>
        /// The set of resources that bunnies have found over time, syncable with the server
        /// </summary>
        public BKResource ServerSyncedCollectiblePool { get; private set; }

        /// <summary>
        /// The set of resources that has been claimed locally and needs to be syncable with the server
        /// </summary>
        public BKResource ResourcesClaimed { get; private set; }

        public CollectBunniesResourcesType CurrentResourcesType
        {
            get { return _currentResourcesType; }
            private set { SetResourcesType(value); }
        }

        public BunniesVisualSettings BunniesVisualSettings
        {
            get
            {
                // The login settings are read lazily on first access. A value assigned through the
                // setter replaces them, and assigning null makes the next read fall back to the
                // login settings again.
                if (_lastBunniesVisualSettings == null)
                {
                    _lastBunniesVisualSettings = LoginSettingsModel.LoginSettings.BunniesVisualSettings;
                }

                return _lastBunniesVisualSettings;
            }
            set { _lastBunniesVisualSettings = value; }
        }

        private BKResource _partyResourcesClaimed;
        private ResourceClaims _partyResourcesClaims;
        private BunniesVisualSettings _lastBunniesVisualSettings;

        private byte _numberOfBunnies;
        /// <summary>
        /// Time.unscaledTime of the most recent claim; it stays 0 until the first claim.
        /// </summary>
        private float _lastClaimTime;

        private ResourceClaims _resourceClaims;

        //save for analytic purposes
        private BKResource _lastResourcesClaimed;

        /// <summary>
        /// Claim counts snapshotted together with _lastResourcesClaimed and reported to session
        /// statistics when the sync succeeds.
        /// </summary>
        private ResourceClaims _lastResourceClaims;

        private CollectBunniesResourcesType _currentResourcesType;
        private bool _isInPartyMode;

        /// <summary>
        /// Signals are created here rather than in field initializers, so they stay null until
        /// injection has finished and this method has run.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            BunniesAmountChanged = new Signal<int>();
            NewResourcesAdded = new Signal<BKResource>();
            EventStartedSignal = new Signal<PopulationEventType, Vector3?>();
            AviodEventStartedSignal = new Signal<PopulationAvoidType, Transform>();
            AviodEventEndedSignal = new Signal<PopulationAvoidType, Transform>();
        }

        public void EventStarted(PopulationEventType populationEventType, Vector3? worldPosition)
        {
            EventStartedSignal.Dispatch(populationEventType, worldPosition);
        }

        public void AviodEventStarted(PopulationAvoidType populationAvoidType, Transform transform)
        {
            AviodEventStartedSignal.Dispatch(populationAvoidType, transform);
        }

        public void AviodEventEnded(PopulationAvoidType populationAvoidType, Transform transform)
        {
            AviodEventEndedSignal.Dispatch(populationAvoidType, transform);
        }

        public float TimeSinceLastClaim()
        {
            // Uses unscaled time so that pausing or slowing Time.timeScale does not change the
            // result; before any claim this is the time since startup.
            return Time.unscaledTime - _lastClaimTime;
        }

        public void StartPartyMode()
        {
            _isInPartyMode = true;

            // Party totals start from zero for each party. The type switch below still sends the
            // regular total collected so far, because it reads the outgoing type.
            _partyResourcesClaimed = default(BKResource);
            _partyResourcesClaims = new ResourceClaims();

            CurrentResourcesType = CollectBunniesResourcesType.PartyResources;
        }

        public PartyResourcesResult EndPartyMode()
        {
            _isInPartyMode = false;

            // Switching back sends the party total to the server under the party type before the
            // result is built; the regular total is left as it was.
            CurrentResourcesType = CollectBunniesResourcesType.Regular;

            return new PartyResourcesResult
            {
                PartyResourceClaims = this._partyResourcesClaims,
                TotalPartyResourcesClaimed = this._partyResourcesClaimed
            };
        }
        
        /// <summary>
        /// Sets the count without dispatching BunniesAmountChanged or sending analytics, unlike the
        /// NumberOfBunnies setter.
        /// </summary>
        public void InitNumberOfBunnies(byte numberOfBunnies)
        {
            _numberOfBunnies = numberOfBunnies;
        }

        /// <summary>
        /// Called when setting the total collectible pool obtained from the server if it is different
        /// from the one in the client; dispatches the newly added resources
        /// </summary>
        public void SetCollectiblePool(BKResource fullPool, BKResource lastResourcesClaimed)
        {
            // The dispatched amount is what the server pool gained since the last sync, plus
            // lastResourcesClaimed. The stored pool is then replaced by fullPool, so the next call
            // measures from it.
            BKResource newRes = fullPool - ServerSyncedCollectiblePool + lastResourcesClaimed;
            ServerSyncedCollectiblePool = fullPool;

            NewResourcesAdded.Dispatch(newRes);
        }

        private void SetNewNumberOfBunnies(byte numberOfBunnies)
        {
            // Computed as an int because both operands are bytes and the count can fall; for
            // example, going from 5 to 3 gives -2, which leads to a removed event.
            int populationDelta = numberOfBunnies - _numberOfBunnies;
            if (populationDelta == 0)
            {
                return;
            }

            // Listeners run before the field is updated, so reading NumberOfBunnies inside them
            // still returns the old count.
            BunniesAmountChanged.Dispatch(populationDelta);
            _numberOfBunnies = numberOfBunnies;
            SendBunniesChangedAnalytics(populationDelta, BaseBKAnalyticsBunniesChangedEvent.ChangedBunnyType.ProgressionBunny);
        }

        public void OnResourcesClaimed(BKResource resource)
        {
            _lastClaimTime = Time.unscaledTime;

            //we should consider resource won since ever within long session and resource won within current party
            if (_isInPartyMode)
            {
                // In party mode the claim counts toward the party total only, not toward
                // ResourcesClaimed, and is sent to the server when party mode ends.
                _partyResourcesClaimed += resource;
            }
            else
            {
                ResourcesClaimed += resource;
            }

            // The player's resources change immediately, whether or not the later server sync
            // succeeds.
            ResourcesModel.ModifyResources(resource);
            GameServerMediatorService.StartResourceClaimedSyncCoroutine();
            CountClaimedResouces(resource);
        }

        private void CountClaimedResouces(BKResource resource)
        {
            // Each claim adds at most one to each counter, one for each resource field that is
            // positive, so a claim carrying two kinds of resource raises two counters.
            _resourceClaims.TotalCoinClaims += resource.Keys > 0 ? 1 : 0;
            _resourceClaims.TotalEnergyClaims += resource.PremiumCurrency > 0 ? 1 : 0;
            _resourceClaims.TotalGemClaims += resource.Energy > 0 ? 1 : 0;

            // Party counters are kept in addition to the overall counters above, not instead of
            // them.
            if (_isInPartyMode)
            {
                _partyResourcesClaims.TotalCoinClaims += resource.Keys > 0 ? 1 : 0;
                _partyResourcesClaims.TotalEnergyClaims += resource.PremiumCurrency > 0 ? 1 : 0;
                _partyResourcesClaims.TotalGemClaims += resource.Energy > 0 ? 1 : 0;
            }
        }
        
        public void ResetResourcesClaimed()
        {
            // The current totals are kept aside for NotifyResourcesClaimedSuccesfully. If that is
            // not called before the next reset, this snapshot is overwritten and never reaches
            // analytics.
            _lastResourcesClaimed = ResourcesClaimed;
            _lastResourceClaims = _resourceClaims;

            ResourcesClaimed = BKResource.Zero;
            _resourceClaims = new ResourceClaims();
        }

        public void NotifyResourcesClaimedSuccesfully()
        {
            // we consider resource won since ever only on success as we don't want be aware of endless analytic mistakes
            UpdateSessionEarning(_lastResourcesClaimed);
            _lastResourcesClaimed = BKResource.Zero;
            _lastResourceClaims = new ResourceClaims();
        }

        private void SendBunniesChangedAnalytics(int delta, BaseBKAnalyticsBunniesChangedEvent.ChangedBunnyType bunnyType)
        {
            BaseBKAnalyticsBunniesChangedEvent populationChangedEvent = CreatePopulationChangedEvent(delta, bunnyType);
            BKAnalyticsManager.SendSessionEvent(populationChangedEvent, false);
        }

        private BaseBKAnalyticsBunniesChangedEvent CreatePopulationChangedEvent(int delta,
            BaseBKAnalyticsBunniesChangedEvent.ChangedBunnyType bunnyType)
        {
            // A zero delta never gets here because SetNewNumberOfBunnies returns early, so every
            // non-positive delta is a removal.
            return delta > 0 ? 
                (BaseBKAnalyticsBunniesChangedEvent) new BKAnalyticsBunniesAddedEvent(bunnyType) : 
                new BKAnalyticsBunniesRemovedEvent(bunnyType);
        }

        private void UpdateSessionEarning(BKResource resource)
        {
            BKAnalyticsManager.SessionStatistics.AddBunnyEarnings(resource);

            BKAnalyticsManager.SessionStatistics.AddBunnyResourcesClaims(_lastResourceClaims.TotalCoinClaims,
                _lastResourceClaims.TotalGemClaims, _lastResourceClaims.TotalEnergyClaims);
        }

        private void SetResourcesType(CollectBunniesResourcesType newResourcesType)
        {
            // Sends the "CollectBunniesResources" message with the current resource type, before changing 
            // the current resource type. This makes sure, resources we have collected with the current 
            // resource type are sent to the server.
            BKResource resourcesCollected = _currentResourcesType == CollectBunniesResourcesType.Regular ? ResourcesClaimed : _partyResourcesClaimed;
            CollectBunniesResourcesType prevResourcesType = _currentResourcesType;
            // The new type is stored before the early return, so the switch happens even when
            // nothing is sent.
            _currentResourcesType = newResourcesType;

            if (resourcesCollected.IsZero)
            {
                // No resources have been collected, there's no need to send the "CollectBunniesResources"
                // message.
                return;
            }
            GameServerMediatorService.CollectBunniesResources(resourcesCollected, prevResourcesType);
        }
    }
}
