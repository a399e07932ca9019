/*
 * Shows the banner that explains what triggered a pack reward. SetupTriggerData fills in the text
 * and icon, tinted with the trigger's colour, or marks the banner as fallback when the data is
 * incomplete. ShowHideTriggerUi later hands that flag to the animator, so setup has to run before
 * the banner is shown.
 */
using MideRel.Extensions;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.StickerSystem
{
    public class PackRewardTriggerController : MonoBehaviour
    {
        private static readonly int ANIMATOR_SHOW_HASH = Animator.StringToHash("Show");
        private static readonly int ANIMATOR_FALLBACK_HASH = Animator.StringToHash("Fallback");

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private Text _descriptionText;

        [SerializeField]
        private Image _iconImage;

        /// <summary>
        /// Kept between setup and show so the Fallback parameter can be set again after the Rebind
        /// in ShowHideTriggerUi.
        /// </summary>
        private bool _cashedIsFallback;

        public Signal<bool> ShowTriggerBackgroundSignal = new Signal<bool>();

        public void SetupTriggerData(PackRewardTriggerData triggerData)
        {
            // Null data, an empty description or a missing icon all select the fallback look. In
            // that case the previous text and icon are left as they were.
            if (triggerData == null || triggerData.Description.IsNullOrEmpty() || (triggerData.TriggerIcon == null))
            {
                _cashedIsFallback = true;
                return;
            }

            _cashedIsFallback = false;

            _descriptionText.text = triggerData.Description;
            _descriptionText.color = triggerData.UiColor;

            _iconImage.sprite = triggerData.TriggerIcon;
            _iconImage.color = triggerData.UiColor;
        }

        public void ShowHideTriggerUi(bool show)
        {
            if (show)
            {
                // Rebind resets the animator, parameters included, so each show replays from the
                // start. The fallback bool therefore has to be set after it.
                _animator.Rebind();
                _animator.SetBool(ANIMATOR_FALLBACK_HASH, _cashedIsFallback);
            }

            _animator.SetBool(ANIMATOR_SHOW_HASH, show);
        }
    }
}
