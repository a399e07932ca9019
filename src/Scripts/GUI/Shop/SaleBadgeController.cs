/*
 * Shows a shop bundle's sale badges and stacks them vertically in a fixed order. Initialize first
 * calls Reset to hide the badges and clear the percentage texts. InitializeBadge then walks the
 * order: sticker pack, best value or best seller, discount or extra, party, and finally hyper
 * power or perks. Each step passes on the last badge it showed, so the next one is placed below
 * it. The party, perks and sticker badges are instantiated from prefabs under this transform the
 * first time they are needed, then kept for later calls.
 */
namespace BoardKings.GUI.Shop
{
    using BoardKings.GUI.Shop.Communication.ServerObjects;
    using BoardKings.Shop;
    using BoardKings.Utils;
    using UnityEngine;
    using UnityEngine.UI;

    public class SaleBadgeController : MonoBehaviour
    {
        [Header("Discount")]
        [SerializeField]
        private RectTransform _discountOnlyBadge;

        [SerializeField]
        private Text _discountOnlyText;

        /// <summary>
        /// Added to the y derived from the badge above when stacking; each OffsetFromBadges field
        /// below plays the same role for its own badge.
        /// </summary>
        [SerializeField]
        private float _discountOffsetFromBadges = 50.0f;


        [Header("Extra")]
        [SerializeField]
        private RectTransform _extraBadge;

        [SerializeField]
        private Text _extraText;

        [SerializeField]
        private float _extraOffsetFromBadges = 50.0f;


        [Header("Badges")]
        [Header("Best Seller")]
        [SerializeField]
        private RectTransform _bestSellerBadge;

        /// <summary>
        /// Used as the anchored position when no badge sits above; when one does, only its x is
        /// kept. The other DefaultPosition fields work the same way.
        /// </summary>
        [SerializeField]
        private Vector2 _bestSellerBadgeDefaultPosition;

        [SerializeField]
        private float _bestSellerOffsetFromBadges;


        [Header("Best Value")]
        [SerializeField]
        private RectTransform _bestValueBadge;

        [SerializeField]
        private Vector2 _bestValueBadgeDefaultPosition;

        [SerializeField]
        private float _bestValueOffsetFromBadges;


        [Header("Party Mode")]
        [SerializeField]
        private GameObject _partyBadgePrefab;

        [SerializeField]
        private Vector2 _partyBadgeDefaultPosition;

        [SerializeField]
        private float _partyOffsetFromBadges = 16f;

        [Header("Hyper Power")]
        [SerializeField]
        private RectTransform _hyperPowerBadge;

        [SerializeField]
        private Vector2 _hyperPowerBadgeDefaultPosition;

        [SerializeField]
        private float _hyperPowerOffsetFromBadges = 16.0f;

        [Header("Perks")]
        [SerializeField]
        private ShopPerksBadge _perksBadgePrefab;

        [SerializeField]
        private Vector2 _perksBadgeDefaultPosition;

        [SerializeField]
        private float _perksOffsetFromBadges = 16.0f;

        [Header("Sticker Pack")]
        [SerializeField]
        private ShopStickerPackBadge _stickerBadgePrefab;

        /// <summary>
        /// Instances created from the prefabs above; null until first needed, then reused across
        /// Initialize calls and only deactivated by Reset.
        /// </summary>
        private RectTransform _partyBadge;
        private RectTransform _perksBadge;
        private ShopStickerPackBadge _stickerBadge;
        /// <summary>
        /// Anchor (0,1) is the parent's top-left corner, so positions set by
        /// InternalInitializeBadge are offsets from that corner.
        /// </summary>
        private readonly Vector2 TOP_LEFT_CORNER = new Vector2(0, 1);

        /// <summary>
        /// Takes the badge type and display percentages from the bundle, with party and hyper power
        /// off and no sticker image.
        /// </summary>
        public virtual void Initialize(ItemsBundle bundle)
        {
            Initialize(bundle.ItemBundleBadge, bundle.DisplayDiscountPercent, bundle.DisplayBonusPercent, false, false);
        }

        public virtual void Initialize(
            ItemBundleBadgeType badgeType,
            int discountPercent,
            int bonusPercentage,
            bool hasAfterParty = false,
            bool hasHyperPower = false,
            bool hasTurbo = false,
            bool hasRnR = false,
            Sprite stickerImage = null)
        {
            // Reset must run first because InitializeBadge only activates badges; without it,
            // badges from an earlier bundle would stay visible.
            Reset();
            InitializeBadge(badgeType, discountPercent, bonusPercentage, hasAfterParty, hasHyperPower, hasTurbo, hasRnR, stickerImage);
        }

        private void InitializeBadge(ItemBundleBadgeType badgeType, int discountPercentage, int bonusPercentage,
            bool hasAfterParty,
            bool hasHyperPower = false,
            bool hasTurbo = false,
            bool hasRnR = false,
            Sprite stickerImage = null)
        {
            // Exactly one of the two percentages must be positive to show a percentage badge.
            // Discount 20 with bonus 0 gives the discount badge with a "-" prefix. Discount 0 with
            // bonus 15 gives the extra badge with "+". Both positive or both zero give neither.
            var isDiscount = discountPercentage > 0 && bonusPercentage <= 0;
            var isBonus = discountPercentage <= 0 && bonusPercentage > 0;
            var discountText = isDiscount ? _discountOnlyText : isBonus ? _extraText : null;
            var discountObject = isDiscount ? _discountOnlyBadge : isBonus ? _extraBadge : null;
            var percentage = isDiscount ? discountPercentage : isBonus ? bonusPercentage : 0;
            var prefix = isDiscount ? "-" : isBonus ? "+" : string.Empty;
            var hasDiscount = isDiscount || isBonus;

            // Holds the badge placed most recently so the next one stacks beneath it; while it is
            // null, the next badge uses its default position.
            RectTransform lastBadge = null;

            if (stickerImage != null)
            {
                InitializeStickerPackBadge(stickerImage);
                lastBadge = _stickerBadge.transform as RectTransform;
            }

            // Best value and best seller show only when no percentage badge does; other badge
            // types add nothing here.
            if (!hasDiscount)
            {
                switch (badgeType)
                {
                    case ItemBundleBadgeType.BestValue:
                        InternalInitializeBadge(_bestValueBadge, lastBadge, _bestValueBadgeDefaultPosition, _bestValueOffsetFromBadges);
                        lastBadge = _bestValueBadge;
                        break;

                    case ItemBundleBadgeType.BestSeller:
                        InternalInitializeBadge(_bestSellerBadge, lastBadge, _bestSellerBadgeDefaultPosition, _bestSellerOffsetFromBadges);
                        lastBadge = _bestSellerBadge;
                        break;

                    default:
                        break;
                }
            }

            if (hasDiscount)
            {
                InitializeDiscount(discountObject, discountText, percentage, lastBadge, prefix);
                lastBadge = discountObject;
            }

            if (hasAfterParty)
            {
                InitializePartyBadge(lastBadge);
                lastBadge = _partyBadge;
            }

            // Hyper power takes precedence over the perks badge, which appears only for turbo or
            // RnR without hyper power. Hyper power comes last, so lastBadge is not updated after
            // it.
            if (hasHyperPower)
            {
                InternalInitializeBadge(_hyperPowerBadge, lastBadge, _hyperPowerBadgeDefaultPosition, _hyperPowerOffsetFromBadges);
            }
            else if (hasTurbo || hasRnR)
            {
                InitializePerksBadge(lastBadge, hasHyperPower, hasTurbo, hasRnR, false);
            }
        }

        /// <summary>
        /// Activates the chosen badge and its text and writes the prefix plus the formatted
        /// percentage. When a badge sits above, only y changes: the previous y, minus half the
        /// previous height, minus half its own height, plus _discountOffsetFromBadges. For example,
        /// previous y -40, previous height 60, own height 40 and offset 50 give -40 - 30 - 20 + 50
        /// = -40. Unlike InternalInitializeBadge, it keeps x and the anchors, and leaves the
        /// position unchanged when nothing sits above.
        /// </summary>
        private void InitializeDiscount(RectTransform discountObject, Text discountText, int discountPercentage, RectTransform nonDiscountBadge, string textPrefix)
        {
            if (discountPercentage == 0)
            {
                return;
            }

            GameObjectUtils.SafeSetActive(discountObject.gameObject, true);
            GameObjectUtils.SafeSetActive(discountText.gameObject, true);

            discountText.text = $"{textPrefix}{discountPercentage.GetPercentageText()}";

            if (nonDiscountBadge != null)
            {
                var position = discountObject.anchoredPosition;
                var height = discountObject.sizeDelta.y;
                discountObject.anchoredPosition = new Vector2(
                    position.x,
                    -nonDiscountBadge.sizeDelta.y / 2f + nonDiscountBadge.anchoredPosition.y - height / 2f + _discountOffsetFromBadges);
            }
        }

        private void InitializePerksBadge(RectTransform lastBadge,
            bool hasHyperPower,
            bool hasTurbo,
            bool hasRnR,
            bool hasMultiplier)
        {
            // Nothing can be shown without either a prefab or an existing instance.
            if (_perksBadgePrefab == null && _perksBadge == null)
            {
                return;
            }

            if (_perksBadge == null)
            {
                var perkBadge = Instantiate(_perksBadgePrefab, transform, false);
                _perksBadge = perkBadge.transform as RectTransform;
            }

            // Fetched through GetComponent because the instance is stored only as a RectTransform.
            _perksBadge.GetComponent<ShopPerksBadge>().Initialize(hasHyperPower, hasTurbo, hasRnR, hasMultiplier);

            InternalInitializeBadge(_perksBadge, lastBadge, _perksBadgeDefaultPosition, _perksOffsetFromBadges);
        }

        private void InitializePartyBadge(RectTransform lastBadge)
        {
            // Nothing can be shown without either a prefab or an existing instance.
            if (_partyBadgePrefab == null && _partyBadge == null)
            {
                return;
            }

            if (_partyBadge == null)
            {
                var badge = Instantiate(_partyBadgePrefab, transform, false);
                _partyBadge = badge.transform as RectTransform;
            }

            InternalInitializeBadge(_partyBadge, lastBadge, _partyBadgeDefaultPosition, _partyOffsetFromBadges);
        }

        /// <summary>
        /// Creates the sticker badge on first use and sets its style image on every call; it does
        /// not position the badge.
        /// </summary>
        public void InitializeStickerPackBadge(Sprite stickerStyleImage)
        {
            if (_stickerBadgePrefab == null && _stickerBadge == null)
            {
                return;
            }

            if (_stickerBadge == null)
            {
                _stickerBadge =  Instantiate(_stickerBadgePrefab, transform, false);
            }

            _stickerBadge.Initialize(new StickerPackBadgeVisualData { StyleImage = stickerStyleImage });
        }

        /// <summary>
        /// Places a badge below lastBadge using the same y formula as InitializeDiscount with the
        /// given offset, but takes x from the default position. For example, lastBadge y -100 and
        /// height 80, badge height 50 and offset 16 give -40 + (-100 - 25) + 16 = -149. With
        /// nothing above, the default position is used as is. Anchors are pinned to the top-left
        /// corner before the position is set, then the badge is activated. A null badge is skipped.
        /// </summary>
        private void InternalInitializeBadge(RectTransform badge, RectTransform lastBadge, Vector2 badgeDefaultPosition, float offsetFromBadges)
        {
            if (badge == null)
            {
                return;
            }

            var newPosition = new Vector2(0, 0);

            if (lastBadge != null)
            {
                var height = badge.sizeDelta.y;
                var y = -(lastBadge.sizeDelta.y / 2f) + ((lastBadge.anchoredPosition.y) - height / 2f) + offsetFromBadges;
                newPosition = new Vector2(badgeDefaultPosition.x, y);
            }
            else
            {
                newPosition = badgeDefaultPosition;
            }

            badge.anchorMin = TOP_LEFT_CORNER;
            badge.anchorMax = TOP_LEFT_CORNER;

            badge.anchoredPosition = newPosition;
            badge.gameObject.SafeSetActive(true);
        }

        /// <summary>
        /// The four serialized badges and both texts are dereferenced without checks, so they must
        /// be assigned. The prefab-created badges and the hyper power badge are checked because
        /// they may not exist yet.
        /// </summary>
        public virtual void Reset()
        {
            _bestSellerBadge.gameObject.SafeSetActive(false);
            _bestValueBadge.gameObject.SafeSetActive(false);
            _discountOnlyBadge.gameObject.SafeSetActive(false);
            _extraBadge.gameObject.SafeSetActive(false);

            if (_partyBadge != null)
            {
                _partyBadge.gameObject.SafeSetActive(false);
            }

            if (_hyperPowerBadge != null)
            {
                _hyperPowerBadge.gameObject.SafeSetActive(false);
            }

            if (_perksBadge != null)
            {
                _perksBadge.gameObject.SafeSetActive(false);
            }

            if (_stickerBadge != null)
            {
                _stickerBadge.gameObject.SafeSetActive(false);
            }

            _extraText.text = string.Empty;
            _discountOnlyText.text = string.Empty;
        }
    }
}
