/*
 * Gives read-only access to an item container's purchase button, content transform and power-up
 * bonus panel, all of which are assigned in the inspector.
 */
namespace BoardKings.GUI.Shop
{
    using UnityEngine;
    using UnityEngine.UI;

    public class ShopItemContainerView : MonoBehaviour
    {
        public ShopItem PurchaseButton
        {
            get { return _purchaseButton; }
        }

        [SerializeField]
        private ShopItem _purchaseButton;

        public Transform ItemContent
        {
            get { return _itemContent; }
        }

        [SerializeField]
        private Transform _itemContent;

        public Transform PowerUpBonusesPanel
        {
            get { return _powerUpBonusesPanel; }
        }

        [SerializeField]
        private Transform _powerUpBonusesPanel;
    }
}
