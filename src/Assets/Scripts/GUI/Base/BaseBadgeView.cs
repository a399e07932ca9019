using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Base
{
    public class BaseBadgeView : View
    {
        [SerializeField] private Text _badgeText;

        public void HideBadgeText()
        {
            _badgeText.gameObject.SetActive(false);
        }

        public void ShowBadgeText()
        {
            _badgeText.gameObject.SetActive(true);
        }

        public virtual void ToggleBadgeText(bool show)
        {
            _badgeText.gameObject.SetActive(show);
        }

        public void UpdateBadgeText(int num)
        {
            _badgeText.text = num.ToString();
        }

        public void ClearAndHideBadgeText()
        {
            UpdateBadgeText(0);
            HideBadgeText();
        }

        public void SetAndShowBadgeText(int num)
        {
            UpdateBadgeText(num);
            ShowBadgeText();
        }
    }
}
