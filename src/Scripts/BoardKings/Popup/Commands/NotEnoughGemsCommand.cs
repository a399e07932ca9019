/*
 * Runs when the player lacks gems. With no one-click gems offer in the shop it shows the critical
 * out-of-gems popup without a context and stops. With an offer it shows the one-click buy popup at
 * regular priority. If a panel to reopen was injected, it also closes every bottom panel and, once
 * that popup closes, reopens the panel: at once after a purchase, or on the next shop close
 * otherwise. The out-of-gems popup path never closes or reopens panels.
 */
using BoardKings.Economy;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.InventoryPanel.Data;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using BoardKings.MissionPanel.Signals;
using BoardKings.PartyMode;
using BoardKings.Shop;
using strange.extensions.command.impl;

namespace BoardKings.GUI.Popup.Commands
{
    public class NotEnoughGemsCommand : Command
    {
        [Inject]
        public IShopModel ShopModel { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public ShopClosedSignal ShopClosedSignal { get; private set; }

        [Inject] 
        public BottomPanelViewCloseSignal BottomPanelViewCloseSignal { get; private set; }

        [Inject] 
        public OpenLandmarkBarSignal OpenLandmarkBarSignal { get; private set; }

        [Inject]
        public OpenInventoryPanelSignal OpenInventoryPanelSignal{ get; private set; }

        [Inject] 
        public OpenMissionPanelSignal OpenMissionPanelSignal { get; private set; }
        
        /// <summary>
        /// Selects which bottom panel ReopenPanel restores; None turns off the close-and-reopen
        /// handling.
        /// </summary>
        [Inject]
        public BottomPanelViewType PanelToReopen { get; set; }

        [Inject]
        public IPartyModeService PartyModeService { get; private set; }

        /// <summary>
        /// Passed to the one-click popup context as its open-shop-on-close flag.
        /// </summary>
        [Inject]
        public bool OpenShopInClose { get; set; }

        public override void Execute()
        { 
            var oneClickBuyBundle = ShopModel.OneClickBuyGemsOffer;

            if (oneClickBuyBundle == null)
            {
                ShowRegularOutOfGemsPopup ();
                return;
            }

            ShowOneClickOutOfGemsPopup (oneClickBuyBundle);
        }
        
        private void ShowRegularOutOfGemsPopup()
        {
            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfGems, null, PopupPriorityType.Critical));
        }

        private void ShowOneClickOutOfGemsPopup(ItemsBundle bundle)
        {
            var oneClickBuyPopupContext = new OneClickBuyPopupContext(bundle, OneClickBuyType.Gems, OpenShopInClose);
            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OneClickBuy, oneClickBuyPopupContext, PopupPriorityType.Regular));
            
            // Panels are closed only when one will be reopened, so a None value leaves the bottom
            // panels as they are.
            if (PanelToReopen != BottomPanelViewType.None)
            {
                BottomPanelViewCloseSignal.Dispatch (BottomPanelViewType.All, true);
                // The closed promise carries whether a purchase happened.
                oneClickBuyPopupContext.ClosedPromise.Then (OnOneClickPopupClosed);
            }
        }

        private void OnOneClickPopupClosed (bool didPurchase)
        {
            if (didPurchase)
            {
                ReopenPanel ();
            }
            else
            {
                // AddOnce makes the reopen handler run on the next shop close only, not on every
                // later one.
                ShopClosedSignal.AddOnce (ReopenPanel);
            }
        }

        private void ReopenPanel ()
        {
            // With a party pending, no panel is reopened.
            if (PartyModeService.HasPartyPending)
            {
                return;
            }
            
            // Only Landmarks, Inventory and Missions reopen anything; any other panel type does
            // nothing.
            switch (PanelToReopen)
            {
                case BottomPanelViewType.Landmarks:
                    // The landmark bar opens with no building tile and with immediate animation.
                    OpenLandmarkBarSignal.Dispatch (new LandmarkBarTriggerData
                    {
                        BuildingTileData = null,
                        ImmediateAnimation = true
                    });
                    break;

                case BottomPanelViewType.Inventory:
                    OpenInventoryPanelSignal.Dispatch (OpenInventorySourceType.Board);
                    break;

                case BottomPanelViewType.Missions:
                    OpenMissionPanelSignal.Dispatch (true);
                    break;
            }
        }
    }
}
