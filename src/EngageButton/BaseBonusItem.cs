/*
 * Base behaviour for a bonus item that shows or hides either instantly or with a DOTween scale
 * tween. While the tween runs, the background ignores raycasts. On completion, raycasts are
 * re-enabled and the GameObject is left active only when the item was shown.
 */
#region Using Directives

using BoardKings.Utils;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

#endregion

namespace BoardKings.EngageButton
{
    public abstract class BaseBonusItem : MonoBehaviour
    {
        #region CONSTANTS

        private const float SCALE_ANIMATION_DURATION = .3f;

        #endregion

        #region Inspector

        [SerializeField]
        protected Image _itemBackground;

        [SerializeField]
        protected RectTransform _cachedTransform;

        #endregion

        public void ToggleShowHide(bool show, bool immediate = false, float delay = 0)
        {
            if (immediate)
            {
                GameObjectUtils.SafeSetActive(this.gameObject, show);
            }
            else
            {
                this.PlayShowHideAnimation(show, delay);
            }
        }

        private void PlayShowHideAnimation(bool show, float delay)
        {
            // Showing scales from 0 to 1 and hiding scales from 1 to 0; the start scale is set
            // immediately so the tween never begins from a stale value.
            var fromState = show ? 0 : 1;
            var toState = 1 - fromState;

            this._itemBackground.raycastTarget = false;
            this._cachedTransform.localScale = new Vector3(fromState, fromState, fromState);

            // The object is activated even when hiding, so the shrink is visible before the
            // completion callback deactivates it.
            GameObjectUtils.SafeSetActive(this.gameObject, true);

            this._cachedTransform.DOScale(toState, SCALE_ANIMATION_DURATION)
                .SetDelay(delay)
                .OnComplete(() =>
                {
                    this._itemBackground.raycastTarget = show;
                    GameObjectUtils.SafeSetActive(this.gameObject, show);
                });
        }
    }
}
