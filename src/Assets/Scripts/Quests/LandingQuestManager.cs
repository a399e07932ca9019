/*
 * Tracks whether a police cop offer is available after landing, buys it through the game server,
 * and reports the outcome to analytics. UpdateLandingQuest sets the offer from server data.
 * PurchaseCop checks gems locally, hides the offer at once and sends the request. The promise
 * callbacks then charge the gems, pass the response to the success signal and send analytics.
 * CopBubbleClose sends a separate event when the bubble closes without a purchase, or after one
 * was refused for lack of gems.
 */
using System;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests.Signals;
using MideRel.Logs;
using RSG;
using BoardKings.Game.Communication;

namespace BoardKings.Quests
{
    public class LandingQuestManager : ILandingQuestManager
    {
        private const string LOGGER_PREFIX = "LandingQuestManager";
        private const string ANALYTIC_POLICE_QUEST_TRIGGER_BY_NAME = "PoliceQuest";

        private IJellyLogger _logger;

        /// <summary>
        /// True from a police landing quest update until the next update or a purchase sent to the
        /// server.
        /// </summary>
        private bool _hasCopToPurchase;

        /// <summary>
        /// Gem price of the last police offer. It is kept when a later update carries no police
        /// quest and is read by the purchase callbacks when they run.
        /// </summary>
        private int _copGemPrice;

        /// <summary>
        /// Set only when PurchaseCop finds too few gems, reset at the start of each purchase
        /// attempt, and read by CopBubbleClose.
        /// </summary>
        private bool _purchaseFailed;

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }
        
        [Inject]
        public IPlayerModel PlayerModel { set; get; }
		[Inject]
		public LandingQuestUpdatedSignal LandingQuestUpdatedSignal { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; set; }

        [Inject]
        public SendPoliceQuestAnalyticSignal SendPoliceQuestAnalyticSignal { get; set; }

        [Inject]
        public ResponseLandingQuestPurchaseSuccessSignal ResponseLandingQuestPurchaseSuccessSignal { get; set; }
        
        [Inject]
        public PlayerResourcesModifiedSignal PlayerResourcesModifiedSignal { get; set; }

        [PostConstruct]
        public void Initialize()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }

        public bool HasCopToPurchase()
        {
            return _hasCopToPurchase;
        }

        public int CopGemPrice()
        {
            // Asking with no offer logs a warning and returns 0 rather than the stored price.
            if (!_hasCopToPurchase)
            {
                _logger.Log("asked for cop gem price while none avaible.", LogLevelType.Warn);
                return 0;
            }

            return _copGemPrice;
        }

		public void UpdateLandingQuest(LandingQuest landingQuest)
        {
            // Cleared up front so a tutorial, null or non-police update withdraws any earlier
            // offer; only the police branch sets it again.
            _hasCopToPurchase = false;

            if (PlayerModel.IsOnTutorial)
            {
                // tutorial ignores police cop
                return;
            }

			// Like the tutorial case, this returns without dispatching LandingQuestUpdatedSignal.
			if (landingQuest == null)
			{
				return;
			}

            if (landingQuest.LandedBuildingType == BuildingType.Police)
            {
                // Only the gem part of the price is kept.
                _copGemPrice = landingQuest.Price.PremiumCurrency;
                _hasCopToPurchase = true;
            }
            LandingQuestUpdatedSignal.Dispatch();
        }

        public void PurchaseCop()
        {
            _purchaseFailed = false;

            // Checked against the local gem count before any server call; the success command
            // later replaces resources with the server's values.
            bool isEnoughGems = PlayerModel.PremiumCurrency >= _copGemPrice;

            if (isEnoughGems)
            {
                // The offer is hidden and listeners are notified before the request, so they see
                // no offer while it is pending.
                _hasCopToPurchase = false;
                LandingQuestUpdatedSignal.Dispatch();

                IPromise<ServerResponseLandingQuestPurchase> purchaseRequest = GameServerMediatorService.RequestLandingQuestPurchase();
                // Success and failure handlers are attached to the same promise, and each passes
                // the stored gem price as read when the callback runs.
                purchaseRequest
                    .Then((ServerResponseLandingQuestPurchase response) =>
                    {
                        OnCopPurchaseResponse(response, _copGemPrice, true);
                    });
                purchaseRequest
                    .Catch((Exception response) =>
                    {
                        OnCopPurchaseResponse(null, _copGemPrice, false);
                    });
                return;
            }

            // Not enough gems: the offer stays available, the failure is remembered for
            // CopBubbleClose, and a critical out-of-gems popup opens, tagged with the police quest
            // trigger name.
            _purchaseFailed = true;
            var showPopupData = new ShowPopupData(PopupType.OutOfGems, null, PopupPriorityType.Critical);
            showPopupData.TriggerName = ANALYTIC_POLICE_QUEST_TRIGGER_BY_NAME;
            ShowPopupSignal.Dispatch(showPopupData);
        }

        public void CopBubbleClose(bool purchased)
        {
            // Example: purchased true after a successful attempt skips the event. Purchased false,
            // or true after a gem shortfall, sends one with DidPurchaseSuccess null and the
            // current gem price.
            bool noPoliceAnalyticsSent = purchased && !_purchaseFailed;
            if (!noPoliceAnalyticsSent)
            {
                PoliceQuestAnalyticParams analyticParmas = new PoliceQuestAnalyticParams();
                analyticParmas.DidPurchaseSuccess = null;
                analyticParmas.PriceInGems = _copGemPrice;
                SendPoliceQuestAnalyticSignal.Dispatch(analyticParmas);
            }
        }

        private void OnCopPurchaseResponse(ServerResponseLandingQuestPurchase response, int priceInGems, bool isPurchaseSuccess)
        {
            PoliceQuestAnalyticParams analyticParmas = new PoliceQuestAnalyticParams();
            analyticParmas.PriceInGems = priceInGems;
            analyticParmas.DidPurchaseSuccess = isPurchaseSuccess;

            if (isPurchaseSuccess)
            {
                // Gems are deducted as a negative premium-currency delta, then the response is
                // dispatched on the success signal.
                PlayerResourcesModifiedSignal.Dispatch(new BKResource(){ PremiumCurrency = -priceInGems });
                ResponseLandingQuestPurchaseSuccessSignal.Dispatch(response);
            }

            // Analytics go out on both success and failure, with the success flag set.
            SendPoliceQuestAnalyticSignal.Dispatch(analyticParmas);
        }
    }

    /// <summary>
    /// Holds the same two fields as ServerResponseLandingQuestPurchase: a nullable cop tile and an
    /// optional next landing quest.
    /// </summary>
    public class LandingQuestPurchaseResponse : BaseServerPlayerResourceResponse
    {
        public byte? NewCopPosition { get; set; }
        
        public LandingQuest LandingQuest { get; set; }
    }
}
