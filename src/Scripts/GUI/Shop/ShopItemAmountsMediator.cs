/*
 * Mediates the shop item amounts view. On registration it gives the view's game object a fixed
 * name, and it receives the shop automation service by injection.
 */
namespace BoardKings.GUI.Shop
{
    using BoardKings.Shop.Services;
    using BoardKings.Utils;
    using BoardKings.Utils.StrangeIOC;
    using MideRel.Extensions;
    using strange.extensions.mediation.impl;
    using UnityEngine;

    public class ShopItemAmountsMediator : BaseMediator<ShopItemAmountsView>
    {
        private const string ROOT_PATH = "Shop(Clone)";
        private const string ROOT_PATH_FIXED = "Shop";
        private const string ITEM_AMOUNTS_NAME = "ShopItemAmounts";

        [Inject]
        public IShopAutomationService ShopAutomationService { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();

            MediatedView.gameObject.name = ITEM_AMOUNTS_NAME;
        }

        private void SetupAutomationIds()
        {
        }

        private void AssignAutomationIdsForItem(ShopItemText shopItemText)
        {
            var amountPath = shopItemText.AmountText.gameObject.PathToParent(ROOT_PATH).Replace(ROOT_PATH, ROOT_PATH_FIXED);
            var extraPath = shopItemText.ExtraText.gameObject.PathToParent(ROOT_PATH).Replace(ROOT_PATH, ROOT_PATH_FIXED);

            var amountId = string.Empty;
            var extraId = string.Empty;

            ShopAutomationService.AutomationIDsByPath.TryGetValue(amountPath, out amountId);
            ShopAutomationService.AutomationIDsByPath.TryGetValue(extraPath, out extraId);

            if (amountId.IsNullOrEmpty())
            {
                Debug.LogError($"could not find id for path {amountPath}");
            }

            if (extraId.IsNullOrEmpty())
            {
                Debug.LogError($"could not find id for path {extraPath}");
            }

            shopItemText.SetAutomationIds(amountId, extraId);
        }
    }
}
