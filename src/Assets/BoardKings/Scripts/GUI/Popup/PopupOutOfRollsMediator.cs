/*
 * Drives the out-of-rolls popup. On initialize it finds the cheapest energy bundle in the shop,
 * shows its price and roll amount, and greys the price when the player's premium currency falls
 * short. The gem button either requests that purchase behind a loading overlay or closes this
 * popup and requests the out-of-gems popup. Once the view's show event stores the view in _popup,
 * Update refreshes the next-roll countdown each frame and closes the popup when energy is above
 * zero. Closing by button, background or back first runs a Twitter share or Facebook
 * invite/connect follow-up flow.
 */
using BoardKings.Analytics;
using BoardKings.Economy;
using BoardKings.External.Facebook;
using BoardKings.GUI.Invite;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Shop;
using BoardKings.Twitter;
using BoardKings.Twitter.Popup;
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupOutOfRollsMediator : BasePopupMediator
    {
        // Element names
        private const string CLOSE_BUTTON_NAME = "closeButton";
        private const string GEM_BUTTON_NAME = "gemButton";
        private const string TIMER_TEXT_NAME = "timerText";
        private const string ROLL_AMOUNT_NAME = "rollAmount";
        private const string ONLY_TEXT_NAME = "onlyText";
        private const string ONLY_GREYED_TEXT_NAME = "onlyGreyedText";
        private const string GEM_AMOUNT_NAME = "gemAmount";
        private const string GEM_GREYED_AMOUNT_NAME = "gemGreyedAmount";
        private const string BACKGROUND_NAME = "background";

        /// <summary>
        /// Recomputed on initialize and on every show, and it decides which branch OnClick takes.
        /// </summary>
        private bool _hasEnoughGems = false;
        /// <summary>
        /// Set in SetOutOfRollsConfigure and reused by ConfigurePopupGemAmount and OnClick, so
        /// initialization must run before the popup is shown.
        /// </summary>
        private ItemsBundle _cheapestRollsItemsBundle = null;
        /// <summary>
        /// Token from the overlay manager, needed to hide the same overlay once the purchase
        /// succeeds.
        /// </summary>
        private string _loadingOverlayToken;

        /// <summary>
        /// Null until the view's OnShow fires. Update does nothing while it is null, and the close
        /// and click handlers call into it, so they rely on the popup having been shown.
        /// </summary>
        private PopupView _popup = null;

        /// <summary>
        /// Injections
        /// </summary>
        /// <value>The mediated popup view.</value>
        [Inject]
        public PopupOutOfRollsView MediatedPopupView { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public RequestItemPurchaseSignal RequestItemPurchaseSignal { get; set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

        [Inject]
        public PostSuccessfulItemPurchaseSignal PostSuccessfulItemPurchaseSignal { get; set; }

        [Inject]
        public IOverlayManager LoadingOverlayManager { get; set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; set; }

        [Inject]
        public IShopModel ShopModel { get; set; }

        [Inject]
        public IInvitableFriendsModel InvitableFriendsModel { get; private set; }

        [Inject]
        public IBKFacebookService BKFacebookService { get; set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; set; }

        [Inject]
        public ITwitterShareFlowManager TwitterShareFlowManager { get; set; }

        protected override PopupType PopupType
        {
            get { return PopupType.OutOfRolls; }
        }

        protected override PopupView MediatedBasePopupView
        {
            get { return MediatedPopupView; }
        }

        protected override void OnInitialize()
        {
            // Registered before configuring, so every later show re-runs the gem check and
            // captures the view for Update.
            MediatedPopupView.OnShow.AddListener(OnShowPopup);

            SetOutOfRollsConfigure();
        }

        private void SetOutOfRollsConfigure()
        {
            // Set labels/buttons
            PopupConfig config = new PopupConfig();
            config.SetOnClick(CLOSE_BUTTON_NAME, OnCloseButton);
            config.SetOnClick(BACKGROUND_NAME, OnCloseButton);
            config.SetOnClick(GEM_BUTTON_NAME, OnClick);

            // Takes the lowest-priced bundle whose first item is energy, so bundles priced 10 and
            // 25 give the 10-gem bundle. First throws if the shop has no such bundle.
            _cheapestRollsItemsBundle = ShopModel.ShopItems.Where(item => item.FirstItem.ItemType == PurchaseItemType.Energy).OrderBy(item => item.Price).First();
            // SingleOrDefault throws if the chosen bundle holds more than one energy item.
            int cheapestEnergyItemAmount = (int)_cheapestRollsItemsBundle.Items.SingleOrDefault(obj => obj.ItemType == PurchaseItemType.Energy).Amount;
            int cheapestEnergyItemCost = _cheapestRollsItemsBundle.Price;

            int playerGems = PlayerModel.PremiumCurrency;
            // Affordability check: with a price of 10, a player with 10 gems can buy and one with
            // 9 cannot. The flag picks the normal or greyed labels and the OnClick branch.
            _hasEnoughGems = cheapestEnergyItemCost <= playerGems;

            config.SetText(GEM_AMOUNT_NAME, cheapestEnergyItemCost.ToString());
            config.SetText(GEM_GREYED_AMOUNT_NAME, cheapestEnergyItemCost.ToString());
            // Shown as, for example, "+5". Only this method sets it; ConfigurePopupGemAmount
            // refreshes price and visibility but not the amount.
            config.SetText(ROLL_AMOUNT_NAME, "+" + cheapestEnergyItemAmount);

            // Each normal and greyed pair is toggled oppositely, so exactly one of the two is
            // visible.
            config.SetVisible(GEM_AMOUNT_NAME, _hasEnoughGems);
            config.SetVisible(GEM_GREYED_AMOUNT_NAME, !_hasEnoughGems);

            config.SetVisible(ONLY_TEXT_NAME, _hasEnoughGems);
            config.SetVisible(ONLY_GREYED_TEXT_NAME, !_hasEnoughGems);

            config.ApplyToPopup(MediatedPopupView);
        }

        protected override void OnBackClicked()
        {
            HandlePreCloseFlow();

            base.OnBackClicked();
        }

        private void OnCloseButton()
        {
            HandlePreCloseFlow();

            _popup.Close();
        }

        private void HandlePreCloseFlow()
        {
            // Twitter share takes precedence. The Facebook flow runs instead of it, or after it
            // only when the Twitter popup is dismissed.
            bool willShowTwitterShareFlow = TwitterShareFlowManager.ShouldShowPopupOnEvent(TwitterPopupModeType.OnOutOfRolls);
            if (willShowTwitterShareFlow)
            {
                HandleTwitterSharePopupFlow();
            }
            else
            {
                HandleFacebookInviteOrConnectPopupFlow();
            }
        }

        private void HandleTwitterSharePopupFlow()
        {
            TwitterShareFlowManager.DisplayPopup()
                .Then((closeType) =>
                {
                    // Only a Dismiss close continues to the Facebook flow; any other close type
                    // ends the chain here.
                    if (closeType == TwitterPopupCloseType.Dismiss)
                    {
                        HandleFacebookInviteOrConnectPopupFlow();
                    }
                });
        }

        private void HandleFacebookInviteOrConnectPopupFlow()
        {
            PopupType popupType;

            if (BKFacebookService.IsLoggedIn)
            {
                // Logged-in players who have already invited everyone get no follow-up popup.
                bool haveInvitedAllFriends = InvitableFriendsModel.DidInviteAll;
                if (haveInvitedAllFriends)
                {
                    return;
                }

                popupType = PopupType.InviteFriendsAfterOutOfRolls;
            }
            else
            {
                popupType = PopupType.FacebookConnect;
            }

            ShowPopupData data = new ShowPopupData(popupType, null, PopupPriorityType.Critical);
            // The context is handed to the follow-up popup and cleared on this one, so it moves to
            // the new popup rather than being shared.
            data.Context = this._popup.Context;

            this._popup.Context = null;

            this.ShowPopupSignal.Dispatch(data);
        }

        /// <summary>
        /// Runs on each show to refresh the price text and affordability, since premium currency
        /// may have changed since initialization.
        /// </summary>
        private void ConfigurePopupGemAmount()
        {
            PopupConfig config = new PopupConfig();
            int cheapestEnergyItemCost = _cheapestRollsItemsBundle.Price;

            int playerGems = PlayerModel.PremiumCurrency;
            _hasEnoughGems = cheapestEnergyItemCost <= playerGems;

            config.SetText(GEM_AMOUNT_NAME, cheapestEnergyItemCost.ToString());
            config.SetText(GEM_GREYED_AMOUNT_NAME, cheapestEnergyItemCost.ToString());

            config.SetVisible(GEM_AMOUNT_NAME, _hasEnoughGems);
            config.SetVisible(GEM_GREYED_AMOUNT_NAME, !_hasEnoughGems);

            config.SetVisible(ONLY_TEXT_NAME, _hasEnoughGems);
            config.SetVisible(ONLY_GREYED_TEXT_NAME, !_hasEnoughGems);

            config.ApplyToPopup(MediatedPopupView);
        }

        private void OnClick()
        {
            if (_hasEnoughGems)
            {
                RequestItemPurchaseSignal.Dispatch(_cheapestRollsItemsBundle, PurchaseItemSourceType.Popup);
                // AddOnce removes the listener after its first dispatch, so repeated clicks do not
                // pile up handlers.
                PostSuccessfulItemPurchaseSignal.AddOnce(OnPostSuccessfulItemPurchaseSignal);
                // The overlay token is kept so the success handler can hide this same overlay.
                LoadingOverlayManager.Show(OverlayType.Transparent, out _loadingOverlayToken, null, true);
            }
            else
            {
                // Without enough gems, this popup closes and the out-of-gems popup is requested at
                // critical priority.
                _popup.Close();

                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfGems, null, PopupPriorityType.Critical));
            }
        }

        private void OnShowPopup(PopupView popupView)
        {
            ConfigurePopupGemAmount();
            // Stored after reconfiguring, so Update starts ticking only once the view has been
            // shown.
            _popup = popupView;
        }

        private void OnPostSuccessfulItemPurchaseSignal(ItemsBundle bundle, List<PurchasedItem> purchasedItemsList, int remainingPremiumCurrency)
        {
            // Counts the bundle price as premium currency used, then hides the overlay and signals
            // that player data changed.
            ReportToAnalytics(bundle.Price);
            LoadingOverlayManager.Hide(this._loadingOverlayToken);
            PlayerDataChangedSignal.Dispatch();

        }

        private void ReportToAnalytics(int priceInGems)
        {
            // Usage is recorded only inside an active analytics session.
            if (!BKAnalyticsManager.IsInSession)
            {
                return;
            }

            BKAnalyticsManager.SessionStatistics.AddUsedResources(new BKResource()
            {
                PremiumCurrency = priceInGems
            });
        }

#region Update
        private void Update() {
            if (_popup != null)
            {
                // Runs every frame while a shown popup is stored.
                TimeSpan remainingTimespan = PlayerModel.EnergyTimer.TimeToNextTick;
                UpdateNextRollLabel(_popup, remainingTimespan, TIMER_TEXT_NAME);

                // Closes by itself as soon as any roll is available, for example when the energy
                // timer ticks.
                if (PlayerModel.Energy > 0)
                {
                    _popup.Close();
                }
            }
        }
#endregion Update

        private void UpdateNextRollLabel(PopupView popup, TimeSpan remainingTimespan, string timeoutTextElementName)
        {
            // Formats only the minutes and seconds components: 4 minutes 7 seconds gives "04:07",
            // while 1 hour 5 minutes shows "05:00" because hours are dropped.
            string format = string.Format("{0:D2}:{1:D2}", remainingTimespan.Minutes, remainingTimespan.Seconds);
            popup.GetElement(timeoutTextElementName).SetText(format);

        }
    }
}
