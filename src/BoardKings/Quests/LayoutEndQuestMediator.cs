/*
 * Mediates the layout end quest bubble. It refreshes the view from the layout quest service when
 * registered, when the view asks to open and when the service reports a change, but only on the
 * player's own board with the quest enabled. Pressing the quest button either requests a layout
 * transition once enough items are collected, buys the missing items with premium currency, or
 * starts the not-enough-gems flow. The gems shown and paid are tracked for the analytics event
 * sent when the bubble closes, then cleared. Engagement changes enable or disable the finish
 * button.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Layouts;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.GUI;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Layouts;
using BoardKings.Services;
using RSG;

namespace BoardKings.Quests
{
    public class LayoutEndQuestMediator : BaseBunnyQuestMediator
    {
        /// <summary>
        /// Null means no gem price was shown or paid during the current opening of the bubble.
        /// </summary>
        private int? _gemsShown;
        private int? _gemsPaid;

        [Inject]
        public LayoutEndQuestView MediatedLayoutQuestView { get; private set; }

        [Inject]
        public ILayoutQuestService LayoutQuestService { get; private set; }

        [Inject]
        public IResourcesModel ResourceModel { get; private set; }
        
        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IBKAnalyticsManager AnalyticsManager { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public IPlayerEngagementService EngagementService { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public StartNotEnoughGemsSignal StartNotEnoughGemsSignal { get; private set; }

        public override BaseBunnyQuestView MediatedBunnyQuestView { get { return MediatedLayoutQuestView; } }

        public override void OnRegister()
        {
            base.OnRegister();

            MediatedLayoutQuestView.QuestButtonPressedSignal.AddListener(OnQuestButtonPressed);
            MediatedLayoutQuestView.QuestOpenRequestedSignal.AddListener(UpdateQuest);
            MediatedLayoutQuestView.QuestClosedSignal.AddListener(OnQuestClosed);

            LayoutQuestService.LayoutQuestChangedSignal.AddListener(UpdateQuest);

            EngagementService.PlayerIsEngagedSignal.AddListener(OnPlayerEngagementChanged);
            EngagementService.PlayerNoLongerEngagedSignal.AddListener(OnPlayerEngagementChanged);

            UpdateQuest();
        }

        public override void OnRemove()
        {
            base.OnRemove();
            MediatedLayoutQuestView.QuestButtonPressedSignal.RemoveListener(OnQuestButtonPressed);
            MediatedLayoutQuestView.QuestOpenRequestedSignal.RemoveListener(UpdateQuest);
            MediatedLayoutQuestView.QuestClosedSignal.RemoveListener(OnQuestClosed);

            LayoutQuestService.LayoutQuestChangedSignal.RemoveListener(UpdateQuest);

            EngagementService.PlayerIsEngagedSignal.RemoveListener(OnPlayerEngagementChanged);
            EngagementService.PlayerNoLongerEngagedSignal.RemoveListener(OnPlayerEngagementChanged);
        }

        protected override bool CanAffordQuest()
        {
            // The quest counts as affordable whenever the layout quest is enabled.
            return LayoutQuestService.LayoutQuestEnabled;
        }

        protected override void OnRequestQuestBuyClick()
        {
        }

        private void UpdateQuest()
        {
            // Nothing is refreshed on another player's board or while the quest is disabled.
            if (!BoardModel.IsOwnBoard || !LayoutQuestService.LayoutQuestEnabled)
            {
                return;
            }

            var quest = LayoutQuestService.LayoutQuest;
            bool hasEnoughItems = quest.QuestItemsRequired <= quest.QuestItemsBalance;
            // With 7 of 10 items the gem price is recorded as shown; at 10 of 10 it is null
            // because the buy option is not needed.
            _gemsShown = hasEnoughItems ? null : (int?) quest.Price.PremiumCurrency;
            MediatedLayoutQuestView.UpdateQuestData(quest, ResourceModel.GetPlayerResourcesClone());
        }

        private void OnPlayerEngagementChanged()
        {
            // The finish button is disabled while the player is engaged.
            MediatedLayoutQuestView.DisableEnableFinishButton(!EngagementService.IsPlayerEngaged);
        }

        private void OnQuestClosed()
        {
            AnalyticsManager.SendSessionEvent(new BKAnalyticsEventLayoutQuestPressed(_gemsShown, _gemsPaid));
            // Cleared after sending so the next opening starts its counts fresh.
            _gemsShown = _gemsPaid = null;
        }

        private void OnQuestButtonPressed()
        {
            if (LayoutQuestService.LayoutQuest.QuestItemsRequired <= LayoutQuestService.LayoutQuest.QuestItemsBalance)
            {
                // While the player is engaged the press is ignored and the bubble stays open.
                if (EngagementService.IsPlayerEngaged)
                {
                    return;
                }

                AnalyticsManager.SessionStatistics.IncrementNumberOfCompletedQuests();
                // Enough items are collected, so the press finishes the quest and moves to the
                // next layout.
                LayoutQuestService.RequestLayoutTransition(BKAnalyticsEventLayoutMoved.LayoutMovedSourceType
                    .Mayor_Quest);
                MediatedLayoutQuestView.CloseBubble();
            }
            else
            {
                // Missing items are bought for the quest price when the player can pay it.
                if (ResourcesModel.CanPlayerAffordResource(LayoutQuestService.LayoutQuest.Price))
                {
                    LayoutQuestService.RequestBuyQuestItems()
                        .Then((ServerResponseBuyQuestItems response) =>
                        {
                            UpdateQuest();
                            // The price is read after the refresh, from the service's current
                            // quest.
                            _gemsPaid = _gemsShown = (int?) LayoutQuestService.LayoutQuest.Price.PremiumCurrency;
                            AnalyticsManager.SendSessionEvent(new BKAnalyticsEventLayoutQuestCompleted(false, _gemsPaid));
                            // If the bubble is already closed no close signal will arrive, so the
                            // close analytics are sent here directly.
                            if (!MediatedLayoutQuestView.IsOpen)
                            {
                                OnQuestClosed();
                                return;
                            }
                            // Closing the open view raises QuestClosedSignal, which sends the
                            // close analytics through OnQuestClosed.
                            MediatedLayoutQuestView.CloseBubble();
                        });
                }
                else
                {
                    // The player cannot pay, so the not-enough-gems flow starts and the bubble
                    // closes.
                    StartNotEnoughGemsSignal.Dispatch(BottomPanelViewType.None, true);
                    MediatedLayoutQuestView.CloseBubble();
                }
            }
        }

        protected override void UpdateViewAffordability()
        {
        }
    }
}
