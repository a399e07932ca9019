/*
 * Builds one shop section row. It takes three item containers from a pool, places them side by
 * side around the section's anchor and returns their purchase buttons. A later Initialize call
 * adds an amounts object from a second pool into each tracked container's content, and only once.
 * SetDivVisibility grows the section by the divider's height or shrinks it back, always measured
 * from the height it first saw.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using BoardKings.Utils;

namespace BoardKings.GUI.Shop
{
    public class ShopSectionElement : MonoBehaviour
    {
        private const int AMOUNTS_DEFAULT_POSITION_Y = -145;
        private const int SHOP_ITEM_CONTAINER_Y_POS = -8;
        private const int AMOUNT_OF_ITEMS_IN_ROW = 3;

        public ShopSectionType SectionType => Type;
        public bool IsFirstForSectionType => IsFirstForType;

        [SerializeField]
        private ShopSectionType Type;
        [SerializeField]
        private bool IsFirstForType;
        [SerializeField]
        private RectTransform _divRectTransform;

        [SerializeField]
        private List<ShopItemContainerView> _shopItemContainersList;

        private float? _originalSectionHeight;
        private bool _isInitialized;

        public List<ShopItem> InitShopItemContainers(FastPool shopItemContainersPool)
        {
            // A new list replaces any serialized or earlier one, so containers from a previous
            // call are no longer tracked here.
            _shopItemContainersList = new List<ShopItemContainerView>();
            for (int i = 0; i < AMOUNT_OF_ITEMS_IN_ROW; i++)
            {
                ShopItemContainerView container = shopItemContainersPool.FastInstantiate<ShopItemContainerView>(transform);
                _shopItemContainersList.Add(container);
                RectTransform rectTransform = (RectTransform)container.transform;
                // The x offset is width * (i - 1). For i = 0, 1 and 2 this gives -w, 0 and +w, so
                // the middle container sits on the anchor and the other two flank it, all at y =
                // -8.
                rectTransform.anchoredPosition = Vector2.right * rectTransform.sizeDelta.x * (i - 1) + Vector2.up * SHOP_ITEM_CONTAINER_Y_POS;
            }
            // Returns one purchase button per container, in the same left-to-right order as they
            // were placed.
            return _shopItemContainersList.Select(item => item.PurchaseButton).ToList();
        }

        public void Initialize(FastPool shopItemAmountsPool)
        {
            // Without this guard, a second call would add another amounts object to every
            // container.
            if (_isInitialized)
            {
                return;
            }
            // Walks whichever containers are tracked: the ones InitShopItemContainers created, or
            // the serialized list if that was never called.
            foreach (var container in _shopItemContainersList)
            {
                GameObject amountsGo = shopItemAmountsPool.FastInstantiate(container.ItemContent);
            }

            _isInitialized = true;
        }

        public void SetDivVisibility(bool isVisible)
        {
            var rt = (RectTransform)transform;
            // Caches the base height on the first call so repeated calls don't stack the divider.
            // With base 300 and divider 40, visible gives 340 and hidden gives 300, however many
            // times it runs.
            if (!_originalSectionHeight.HasValue)
            {
                _originalSectionHeight = rt.sizeDelta.y;
            }
            float divHeight = _divRectTransform.sizeDelta.y * (isVisible ? 1 : 0);
            float finalHeight = _originalSectionHeight.Value + divHeight;
            

            rt.sizeDelta = new Vector2(rt.sizeDelta.x,finalHeight);
            // Only the height changes; the width is kept from the current size.
            _divRectTransform.gameObject.SafeSetActive(isVisible);
        }
    }
}
