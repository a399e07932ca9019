/*
 * Fills a prize area with one resource row for each non-zero currency in a bundle, in the order
 * Premium, Energy, Keys. Each row is a clone of a template prefab, placed under the template's
 * parent and styled from the matching colour and icon set. The area fills only once;
 * RemoveDynamicPrize destroys the clones and clears the list so a later call can fill it again.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Shop;
using MideRel.Extensions;
using UnityEngine;
namespace BoardKings.GUI.Popup
{
    public class DynamicIAPController : MonoBehaviour
    {
        [Serializable]
        struct ResourceVisualData
        {
            public Color _InnerColor;
            public Color _outlineColor;
            public Color _shadowColor;
            public Sprite _iconSprite;
        }

        [SerializeField]
        private GameObject _resourceItemPrefab;
        [SerializeField]
        private ResourceVisualData _coinsData;
        [SerializeField]
        private ResourceVisualData _gemsData;
        [SerializeField]
        private ResourceVisualData _rollsData;

        /// <summary>
        /// Holds the clones created here; stays null until the first fill.
        /// </summary>
        private List<GameObject> _prizeItems;

        public void SetResourcesFromItemBundle(ItemsBundle bundle)
        {
            // A null bundle is ignored, and so is any call made while clones already exist; a null
            // or emptied list lets the fill go ahead.
            if (bundle == null || !(_prizeItems == null || _prizeItems.IsNullOrEmpty ()))
            {
                return;
            }

            _prizeItems = new List<GameObject>();

            InstantiateItemNonZero (_gemsData, bundle, PurchaseItemType.Premium);
            InstantiateItemNonZero (_rollsData, bundle, PurchaseItemType.Energy);
            InstantiateItemNonZero (_coinsData, bundle, PurchaseItemType.Keys);
        }

        public void RemoveDynamicPrize()
        {
            if (_prizeItems == null || _prizeItems.IsNullOrEmpty ())
            {
                return;
            }

            foreach (var prizeItem in _prizeItems)
            {
                Destroy(prizeItem);
            }

            _prizeItems.Clear ();
        }

        private void SetVisualData(ResourceVisualData data, DynamicPrizeResourceItem item, long amount)
        {
            item.SetText(amount);
            item.SetColors (data._InnerColor, data._outlineColor, data._shadowColor);
            item.SetIcon (data._iconSprite);
        }

        private void InstantiateItemNonZero (ResourceVisualData data, ItemsBundle bundle, PurchaseItemType itemType)
        {
            // Resources whose bundle total is zero or negative get no row.
            var item = bundle.GetTotalForItemType(itemType);
            if (item > 0)
            {
                InstantiateItem (_resourceItemPrefab, data, itemType, item);
            }
        } 

        private void InstantiateItem(GameObject prefab, ResourceVisualData data, PurchaseItemType itemType, long amount)
        {
            // The clone goes under the template's parent so it sits beside it; SetActive below
            // shows the clone whatever the template's own state.
            GameObject item = Instantiate(prefab, prefab.transform.parent);
            DynamicPrizeResourceItem itemScript = item.GetComponent<DynamicPrizeResourceItem>();

            SetVisualData(data, itemScript, amount);
            // The clone's item type is set after styling; the template's components are left
            // untouched.
            itemScript.ItemType = itemType;

            item.SetActive(true);

            _prizeItems.Add(item);
        }
    }
}
