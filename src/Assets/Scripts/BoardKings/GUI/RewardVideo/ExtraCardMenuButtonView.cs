/*
 * Dims the button to half opacity and stops it from receiving raycasts when disabled.
 */
using BoardKings.GUI.Base;
using UnityEngine;

namespace BoardKings.GUI.RewardVideo
{
    public class ExtraCardMenuButtonView : BaseBadgeView
    {
        const float DISABLED_ALPHA = 0.5f;
        const float ENABLED_ALPHA = 1f;

        [SerializeField]
        private CanvasGroup _canvasGroup;

        public void SetEnabled(bool value)
        {
            float alpha = value ? ENABLED_ALPHA : DISABLED_ALPHA;
            // With raycasts off, the button cannot be tapped while it is dimmed.
            bool blockRaycasts = value;

            _canvasGroup.alpha = alpha;
            _canvasGroup.blocksRaycasts = blockRaycasts;
        }
    }
}
