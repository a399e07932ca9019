/*
 * Base for mediators that drive a numeric badge: subclasses supply the view, and each helper
 * forwards to the matching BaseBadgeView method.
 */
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.Base
{
    public abstract class BaseBadgeMediator : Mediator
    {
        protected abstract BaseBadgeView BaseBadgeView { get; }

        /// <summary>
        /// Runs after injection, so the subclass's view is available; every badge starts with text
        /// 0 and hidden.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            ClearAndHideBadge();
        }

        protected void HideBadge()
        {
            BaseBadgeView.HideBadgeText();
        }

        protected void ShowBadge()
        {
            BaseBadgeView.ShowBadgeText();
        }

        protected void ToggleBadge(bool show)
        {
            BaseBadgeView.ToggleBadgeText(show);
        }

        protected void SetBadgeValue(int badgeVal)
        {
            BaseBadgeView.UpdateBadgeText(badgeVal);
        }

        protected void ClearAndHideBadge()
        {
            BaseBadgeView.ClearAndHideBadgeText();
        }

        protected void SetAndShowBadge(int badgeVal)
        {
            BaseBadgeView.SetAndShowBadgeText(badgeVal);
        }
    }
}
