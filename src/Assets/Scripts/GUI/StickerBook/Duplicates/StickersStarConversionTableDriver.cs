/*
 * Shows the star-to-resource conversion tiers and moves a highlight onto the highest tier that the
 * selected stars reach. Initialize draws each tier in the locked color into the views in reverse
 * order, so tier i goes into view Length-1-i, and it remembers where the highlight starts.
 * UpdateWithSelectedStars uses the same mapping to place the highlight and reports whether it
 * appeared or moved.
 */
using BoardKings.GUI.Economy;
using BoardKings.Utils;
using DG.Tweening;
using MideRel.Extensions;
using StickerSystem.Data;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook.Duplicates
{
    public class StickerStarsConversionTableDriver : MonoBehaviour
    {
        private const float ACTIVE_LINE_MOVE_DURATION = 0.3f;

        [SerializeField] private Text _titleText;
        [SerializeField] private StickerStarsConversionTierView[] _conversionTiersViews;
        [SerializeField] private StickerStarsConversionTierView _conversionHighlightedTier;

        [Header("Colors")]
        [SerializeField] private ResourcesPalateSO _resourcesPalate;
        [SerializeField] private Color _resourcesLockedColor;

        private StickerStarsConversionTable _tableData;
        private Vector3 _conversionHighlightedPosition;

        public void Initialize(StickerStarsConversionTable data) {
            if (data == null || data.ConversionTiers.IsNullOrEmpty()) {
                return;
            }
            _tableData = data;
            // Kept so the highlight can return here whenever no tier is reached.
            _conversionHighlightedPosition = _conversionHighlightedTier.transform.localPosition;
            _conversionHighlightedTier.gameObject.SafeSetActive(false);
            var tiers = data.ConversionTiers;
            for (var i = 0; i < tiers.Count; i++) {
                if (i >= _conversionTiersViews.Length) {
                    // When there are more tiers than views, drawing stops once the views run out.
                    return;
                }
                var activeTier = _conversionTiersViews[_conversionTiersViews.Length - i - 1];
                activeTier.Draw(tiers[i], _resourcesLockedColor);
            }
        }

        public bool UpdateWithSelectedStars(int totalStars) {
            var tierData = _tableData.GetMaxConversionTierForStars(totalStars);
            var hasTierData = !tierData.IsZero;
            var index = _tableData.ConversionTiers.IndexOf(tierData);

            // If no tier is reached, or the tier isn't found in the table, the highlight is hidden
            // and moved back to its start.
            if (!hasTierData || index < 0) {
                _conversionHighlightedTier.gameObject.SafeSetActive(false);
                _conversionHighlightedTier.transform.localPosition = _conversionHighlightedPosition;
                return false;
            }
            var lastIndex = _conversionTiersViews.Length - 1;
            // Same reverse mapping as Initialize: with 4 views, tier index 1 sits in view 2.
            var tierIndex = lastIndex - index;
            var tierView = _conversionTiersViews.Length > index ? _conversionTiersViews[tierIndex] : null;
            if (tierView == null) {
                return false;
            }
            var tableHasChanged = true;
            if (_conversionHighlightedTier.gameObject.activeSelf) {
                // Compared before the tween starts, so a highlight already on the target tier
                // reports no change.
                tableHasChanged = _conversionHighlightedTier.transform.localPosition != tierView.transform.localPosition;
                _conversionHighlightedTier.transform.DOLocalMove(tierView.transform.localPosition, ACTIVE_LINE_MOVE_DURATION).SetEase(Ease.OutCubic);
            } else {
                // A hidden highlight snaps into place instead of sliding, and this counts as a
                // change.
                _conversionHighlightedTier.transform.localPosition = tierView.transform.localPosition;
            }
            _conversionHighlightedTier.gameObject.SafeSetActive(true);
            // Drawn without an override color, so the reached tier shows its resource colors.
            _conversionHighlightedTier.Draw(tierData);
            return tableHasChanged;
        }
    }
}
