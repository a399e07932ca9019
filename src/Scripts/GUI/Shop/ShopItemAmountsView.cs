/*
 * Holds two item amount displays and passes automation IDs through to a given one; empty IDs leave
 * the existing ones in place.
 */
namespace BoardKings.GUI.Shop
{
    using UnityEngine;
    using UnityEngine.UI;

    public class ShopItemAmountsView : strange.extensions.mediation.impl.View
    {
        public ShopItemText AmountA;
        public ShopItemText AmountB;

        public void SetAutomationIdsForAmount(ShopItemText shopItemText, string automationId, string extraId)
        {
            shopItemText.SetAutomationIds(automationId, extraId);
        }
    }
}
