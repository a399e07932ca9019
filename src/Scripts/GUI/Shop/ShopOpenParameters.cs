/*
 * Options for opening the shop: what triggered it, which section to show, and how to snap to that
 * section. Snapping is immediate by default, and DelayBeforeSnap starts at zero. The one-argument
 * constructor targets ShopSectionType.Beggining.
 */
namespace BoardKings.GUI.Shop
{
    using BoardKings.GUI.Shop.Communication.Signals;

    public class ShopOpenParameters
    {
        public ShopOpenParameters(PurchaseTriggerType purchaseTriggerType, ShopSectionType sectionItemType)
        {
            PurchaseTriggerType = purchaseTriggerType;
            SectionItemType = sectionItemType;
            SnapImmediately = true;
        }

        public ShopOpenParameters(PurchaseTriggerType purchaseTriggerType)
            : this(purchaseTriggerType, ShopSectionType.Beggining)
        {
        }

        public PurchaseTriggerType PurchaseTriggerType { get; set; }

        public ShopSectionType SectionItemType { get; set; }

        public bool SnapImmediately { get; set; }

        public float DelayBeforeSnap { get; set; }
    }
}
