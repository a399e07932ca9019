/*
 * Shows or hides a badge text and fills it with a number, with hooks that let subclasses change
 * the formatting and the visibility rule.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Base
{
    public class BaseBadgeView : View
    {
        [SerializeField] private Text _badgeText;

        protected Text BadgeText
        {
            get { return _badgeText; }
        }

        public void HideBadgeText()
        {
            ToggleBadgeText(false);
        }

        public void ShowBadgeText()
        {
            ToggleBadgeText(true);
        }

        /// <summary>
        /// Hide and show both route through here, so an override also controls them; it toggles the
        /// text's whole GameObject.
        /// </summary>
        public virtual void ToggleBadgeText(bool show)
        {
            _badgeText.gameObject.SetActive(show);
        }

        public void UpdateBadgeText(int num)
        {
            _badgeText.text = NumberToStringFormat(num);
        }

        public void ClearAndHideBadgeText()
        {
            UpdateBadgeText(0);
            HideBadgeText();
        }

        public void SetAndShowBadgeText(int num)
        {
            UpdateBadgeText(num);
            // Visibility comes from ShouldShowBadgeByNumber, which by default always shows the
            // badge, even for 0.
            ToggleBadgeText(ShouldShowBadgeByNumber(num));
        }

        /// <summary>
        /// Override point for formatting; the default prints the plain integer, so 7 shows "7".
        /// </summary>
        protected virtual string NumberToStringFormat(int num)
        {
            return num.ToString();
        }

        protected virtual bool ShouldShowBadgeByNumber(int num)
        {
            return true;
        }
    }
}
