/*
 * Progress bar variant that switches between two layouts. The boss layout hides the avatar and
 * dashes and shows the slider only when animating; the path layout shows the avatar and dashes,
 * hides the slider and redraws progress at zero. Both resets clear the base class offsets and
 * _prevPrecentage. The fill images are tinted either from BarGradient or with a single color.
 */
using UnityEngine;
using UnityEngine.UI;


using MideRel.Extensions;

using BoardKings.Utils;

namespace BoardKings.GUI.MissionQuest
{
    public class MissionQuestProgressBarController : BasicMissionQuestProgressBarController
    {
        public Gradient BarGradient { get; set; }

        [Header("Bar lerp properties")]
        [SerializeField] private Image[] _fillImage;
        [Space]
        [SerializeField] private GameObject _avatar;
        [SerializeField] private GameObject _sliderObject;
        [SerializeField] private GameObject _dashes;

        public void ResetToBossProgressBar(bool animate)
        {
            _avatar.SafeSetActive(false);
            _dashes.SafeSetActive(false);
            _sliderObject.SafeSetActive(animate);

            SetOffsetMax(0);
            SetOffsetMin(0);
            _prevPrecentage = 0;
        }

        public void ResetToPathProgressBar()
        {
            _avatar.SafeSetActive(true);
            _dashes.SafeSetActive(true);
            _sliderObject.SafeSetActive(false);

            SetOffsetMax(0);
            SetOffsetMin(0);
            _prevPrecentage = 0;

            SetProgress(0, false, true);
        }

        /// <summary>
        /// Samples the gradient at value and applies that one color to every fill image;
        /// BarGradient must be assigned before this is called.
        /// </summary>
        public void SetFillColor(float value)
        {
            foreach (var item in _fillImage)
            {
                item.color = BarGradient.Evaluate(value);
            }
        }

        public void SetBarBaseColor(Color color)
        {
            foreach (var item in _fillImage)
            {
                item.color = color;
            }
        }

        public void ShowHideBar(bool enabled)
        {
            // Toggles the parent of _rectTransform, which hides or shows the whole bar container.
            _rectTransform.parent.gameObject.SafeSetActive(enabled);
        }
    }
}
