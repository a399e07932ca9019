/*
 * Tutorial step that unlocks the shop. It makes the shop panel active and gives it tutorial open
 * parameters with energy as the item type. It also shows the main panel's store button and starts
 * its tutorial currency mode. The command retains itself and completes only when ShopClosedSignal
 * fires. Each displayer is borrowed from DisplayManager and returned right after use.
 */
using Assets.Scripts.Utils;
using BoardKings.GUI.MainPanel;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Utils;
using BoardKings.Game.DisplayManager;
using UnityEngine;
using BoardKings.Themes.Signals;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialBuyFromShopCommand : BaseTutorialCommand, IDisplayBorrower
    {
        /// <summary>
        /// Passed as the last argument of the tutorial ShopOpenParameters.
        /// </summary>
        private const float DELAY_BEFOR_TUTORIAL_SCROLL = 1.7f;

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public ResponseChangeAppearanceSuccessSignal ResponseChangeAppearanceSuccessSignal { get; private set; }

        [Inject]
        public PostSuccessfulItemPurchaseSignal PostSuccessfulItemPurchaseSignal { get; set; }

        [Inject]
        public ShopClosedSignal ShopClosedSignal { get; set; }

        protected override void InternalExecute()
        {
            // Keeps the command alive until OnShopClosed calls Release.
            Retain();

            EnableShopPanel();
            var mainPanelDisplayer = DisplayManager.BorrowDisplayer<IMainPanelDisplayer>(this);
            mainPanelDisplayer.ShowHideStoreButton(true);
            DisplayManager.ReturnDisplayer(mainPanelDisplayer, this);

            // Registered after the panels are set up, so the step ends on the first shop close
            // after that point.
            ShopClosedSignal.AddListener(OnShopClosed);
        }

        private void OnShopClosed()
        {
            // Removing the listener before Release means later shop closes do nothing to this
            // command.
            ShopClosedSignal.RemoveListener(OnShopClosed);
            Release();
        }

        private void EnableShopPanel()
        {
            var shopPanelDisplayer = DisplayManager.BorrowDisplayer<IShopPanelDisplayer>(this);
            shopPanelDisplayer.IsActive = true;
            // Sets parameters for the tutorial source and the energy item type. The three bools
            // and the delay are interpreted by ShopOpenParameters.
            shopPanelDisplayer.OverrideNextShopOpenParameters = new ShopOpenParameters(OpenShopSourceType.Tutorial, Economy.PurchaseItemType.Energy, true, false, true, DELAY_BEFOR_TUTORIAL_SCROLL);
            DisplayManager.ReturnDisplayer(shopPanelDisplayer, this);

            var mainPanelDisplayer = DisplayManager.BorrowDisplayer<IMainPanelDisplayer>(this);
            mainPanelDisplayer.ShowHideStoreButton(true);
            mainPanelDisplayer.StartTutorialShopCurrencyMode();
            DisplayManager.ReturnDisplayer(mainPanelDisplayer, this);
        }

        /// <summary>
        /// Applies the same shop and main-panel setup but neither retains the command nor waits for
        /// the shop to close.
        /// </summary>
        protected override void SkipStep()
        {
            EnableShopPanel();
        }
    }
}
