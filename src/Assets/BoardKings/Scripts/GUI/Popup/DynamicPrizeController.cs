/*
 * Builds the resource part of a prize display from coin, gem and roll amounts. SetResources counts
 * how many of the three are positive. It then lays out one, two or three items from a shared
 * prefab, picks a common size from the formatted amounts and joins the items with plus signs; with
 * three items, the coins go on a second row. Every created object is recorded in _prizeItems,
 * which also works as a built flag: SetResources does nothing while the list holds items, so
 * RemoveDynamicPrize must run before the display can be rebuilt.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class DynamicPrizeController : MonoBehaviour
    {
        /// <summary>
        /// Pivot at the right edge, vertically centred (1, 0.5). The first item of a pair uses it,
        /// so that item extends to the left of its position.
        /// </summary>
        private static readonly Vector2 _pivotRight = Vector2.right + (Vector2.up * .5f);
        /// <summary>
        /// Pivot at the left edge, vertically centred (0, 0.5). The second item of a pair uses it,
        /// so that item extends to the right of its position.
        /// </summary>
        private static readonly Vector2 _pivotLeft = Vector2.up * .5f;

        [SerializeField] private GameObject _resourceItemPrefab;

        [SerializeField] private GameObject _plusPrefab;

        [SerializeField] private ResourceVisualData _coinsData;

        [SerializeField] private ResourceVisualData _gemsData;

        [SerializeField] private ResourceVisualData _rollsData;

        [SerializeField] private GameObject _upperRow;
        [SerializeField] private GameObject _bottomRow;

        /// <summary>
        /// Sizes chosen by CalculateSizeForPrize; a single item always gets _largeSize.
        /// </summary>
        [SerializeField] private float _smallSize;
        [SerializeField] private float _mediumSize;
        [SerializeField] private float _largeSize;

        /// <summary>
        /// Every object spawned for the current prize, plus signs included. It is null until the
        /// first build, and while it is non-empty it blocks SetResources.
        /// </summary>
        private List<GameObject> _prizeItems;

        public void SetResources(BKResource resources)
        {
            // Skips an empty prize, and skips rebuilding while items from an earlier call are
            // still shown.
            if (resources.IsZero || _prizeItems.IsNullOrEmpty() == false)
            {
                return;
            }

            long coins = resources.Keys;
            long gems = resources.PremiumCurrency;
            long rolls = resources.Energy;

            // Only positive amounts count, so zero or negative amounts are left out. Example:
            // coins 500, gems 0 and rolls 20 give a count of 2.
            int resourcesCount = (coins > 0 ? 1 : 0) + (gems > 0 ? 1 : 0) + (rolls > 0 ? 1 : 0);

            float size = _largeSize;

            // Created before any instantiation, because InstantiateItem and InstantiatePlus add to
            // it.
            _prizeItems = new List<GameObject>();

            switch (resourcesCount)
            {
                // A single item keeps the prefab's own pivot and uses the large size.
                case 1:

                    if (coins > 0)
                    {
                        InstantiateItem(_resourceItemPrefab, _upperRow.transform, _coinsData, coins, size);
                    }
                    else if (gems > 0)
                    {
                        InstantiateItem(_resourceItemPrefab, _upperRow.transform, _gemsData, gems, size);
                    }
                    else if (rolls > 0)
                    {
                        InstantiateItem(_resourceItemPrefab, _upperRow.transform, _rollsData, rolls, size);
                    }
                    break;
                case 2:

                    // When the pair includes coins, the other resource (rolls first, else gems)
                    // takes the right-pivot side with the plus sign attached, and the coins follow
                    // on the left-pivot side.
                    if (coins > 0)
                    {
                        bool rollsAdded = false;
                        GameObject lastObjectParent = _upperRow;
                        if (rolls > 0)
                        {
                            size = CalculateSizeForPrize(coins, rolls);
                            lastObjectParent = InstantiateItemWithPivot(_upperRow.transform, _rollsData, rolls, size, _pivotRight);
                            rollsAdded = true;
                        }
                        else if (gems > 0)
                        {
                            size = CalculateSizeForPrize(coins, gems);
                            lastObjectParent = InstantiateItemWithPivot(_upperRow.transform, _gemsData, gems, size, _pivotRight);
                        }
                        // The plus is made a child of the first item, so it follows that item's
                        // position instead of being its own row entry.
                        InstantiatePlus(_plusPrefab, lastObjectParent.transform);
                        if (gems > 0 && rollsAdded)
                        {
                            InstantiateItemWithPivot(_upperRow.transform, _gemsData, gems, size, _pivotLeft);
                        }
                        else
                        {
                            InstantiateItemWithPivot(_upperRow.transform, _coinsData, coins, size, _pivotLeft);
                        }
                    }
                    else
                    {
                        // Without coins, a pair can only be rolls and gems, both positive.
                        size = CalculateSizeForPrize(rolls, gems);
                        GameObject pivotLeftRolls = InstantiateItemWithPivot(_upperRow.transform, _rollsData, rolls, size,
                            _pivotRight);

                        InstantiatePlus(_plusPrefab, pivotLeftRolls.transform);

                        InstantiateItemWithPivot(_upperRow.transform, _gemsData, gems, size, _pivotLeft);
                    }

                    break;
                // All three: rolls and gems share the upper row, and the bottom row gets a plus
                // and the coins.
                case 3:

                    size = CalculateSizeForPrize(rolls, gems);
                    GameObject leftObjectParent = InstantiateItemWithPivot(_upperRow.transform, _rollsData, rolls, size,
                        _pivotRight);

                    InstantiatePlus(_plusPrefab, leftObjectParent.transform);

                    InstantiateItemWithPivot(_upperRow.transform, _gemsData, gems, size, _pivotLeft);

                    InstantiatePlus(_plusPrefab, _bottomRow.transform);

                    // Coins get size 1 here. The bottom row's localScale is then set to the shared
                    // size, so the plus and the coin item are scaled together.
                    InstantiateItemWithPivot(_bottomRow.transform, _coinsData, coins, 1f, _pivotLeft);

                    _bottomRow.transform.localScale = Vector3.one * size;

                    break;
                // With no positive amount nothing is created and _prizeItems stays empty, so a
                // later call can still build.
                default:
                    break;
            }
        }

        /// <summary>
        /// Creates the item through InstantiateItem, so it is tracked in _prizeItems, then sets its
        /// pivot. The prefab root must be a RectTransform, or the cast throws.
        /// </summary>
        private GameObject InstantiateItemWithPivot(Transform parentRow, ResourceVisualData dynamicPrizeController, long itemAmount,
            float selectedSize, Vector2 pivot)
        {
            GameObject containerInstance = InstantiateItem(_resourceItemPrefab, parentRow,
                dynamicPrizeController, itemAmount, selectedSize);

            RectTransform rectTransform = (RectTransform) containerInstance.transform;
            rectTransform.pivot = pivot;

            return containerInstance;
        }

        /// <summary>
        /// Sizes a pair by the combined length of both amounts as formatted by
        /// GetCommaShortFormatCash: more than 9 characters gives small, 6 to 9 gives medium, and 5
        /// or fewer gives large. Example: strings of 4 and 3 characters sum to 7, which gives
        /// _mediumSize.
        /// </summary>
        private float CalculateSizeForPrize(long num1, long num2)
        {
            int length = StringFormattingUtils.GetCommaShortFormatCash(num1).Length +
                  StringFormattingUtils.GetCommaShortFormatCash(num2).Length;

            if (length > 9)
            {
                return _smallSize;
            }
            else if (length > 5)
            {
                return _mediumSize;
            }
            else
            {
                return _largeSize;
            }
        }

        /// <summary>
        /// Destroys every tracked object and empties the list, which lets SetResources build again.
        /// </summary>
        public void RemoveDynamicPrize()
        {
            if (_prizeItems.IsNullOrEmpty())
            {
                return;
            }

            foreach (GameObject item in _prizeItems)
            {
                Destroy(item);
            }

            _prizeItems.Clear();
        }

        private void SetVisualData(ResourceVisualData data, DynamicPrizeResourceItem item, long amount, float size)
        {
            item.SetText(amount);
            item.SetSize(size);
            item.SetColors(data._InnerColor, data._outlineColor, data._shadowColor);
            item.SetIcon(data._iconSprite);
        }

        /// <summary>
        /// The prefab must carry DynamicPrizeResourceItem. Each instance is added to _prizeItems so
        /// it can be removed later.
        /// </summary>
        private GameObject InstantiateItem(GameObject prefab, Transform parentRow, ResourceVisualData data, long amount, float size)
        {
            GameObject instantination = Instantiate(prefab, parentRow);
            SetVisualData(data, instantination.GetComponent<DynamicPrizeResourceItem>(), amount, size);
            _prizeItems.Add(instantination);
            return instantination;
        }

        /// <summary>
        /// Plus signs are tracked too, so RemoveDynamicPrize destroys them along with the items.
        /// </summary>
        private void InstantiatePlus(GameObject prefab, Transform parent)
        {
            GameObject instantination = Instantiate(prefab, parent);
            _prizeItems.Add(instantination);
        }

        /// <summary>
        /// Serializable so each resource's colours and icon can be set on the component in the
        /// Inspector.
        /// </summary>
        [System.Serializable]
        private class ResourceVisualData
        {
            public Color _InnerColor;

            public Color _outlineColor;

            public Color _shadowColor;

            public Sprite _iconSprite;
        }
    }
}
