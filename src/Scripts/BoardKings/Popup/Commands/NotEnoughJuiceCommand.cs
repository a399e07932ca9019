/*
 * Runs when the player lacks juice: shows the juice one-click buy popup at regular priority if the
 * shop has a juice offer, otherwise does nothing. No out-of-juice fallback popup exists here.
 */
using BoardKings.Economy;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Shop;
using strange.extensions.command.impl;

namespace BoardKings.GUI.Popup.Commands
{
    public class NotEnoughJuiceCommand : Command
    {
        [Inject]
        public IShopModel ShopModel { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public ShopClosedSignal ShopClosedSignal { get; private set; }

        public override void Execute()
        {
            var oneClickBuyBundle = ShopModel.OneClickBuyJuiceOffer;
            if (oneClickBuyBundle == null)
            {
                return;
            }

            ShowOneClickOutOfJuicePopup(oneClickBuyBundle);
        }

        private void ShowOneClickOutOfJuicePopup(ItemsBundle bundle)
        {
            // Unlike the gems command, no open-shop flag is passed to the context.
            var oneClickBuyPopupContext = new OneClickBuyPopupContext(bundle, OneClickBuyType.Juice);
            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.JuiceOneClickBuy, oneClickBuyPopupContext,
                PopupPriorityType.Regular));
        }
    }
}
