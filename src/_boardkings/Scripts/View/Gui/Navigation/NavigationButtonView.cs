/*
 * Displays the navigation button: the offer sprite at native size clamped to a maximum, an
 * Animator flag for visibility, and a countdown label fed by the sale timer. Pressing the button
 * dispatches PressedShopSignal. The Initialized flag is set only once a sprite is shown, and the
 * mediator checks it before changing visibility.
 */
using System;
using BoardKings.GUI.Shop;
using BoardKings.Timing.SaleTimer;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Navigation
{
    public class NavigationButtonView: View, ISaleTimerConsumer
    {
        private const string TICKER_ENDING_TEXT = "ENDING";
        /// <summary>
        /// The upper bound for each side of the image's sizeDelta.
        /// </summary>
        private const int MAX_NAV_SIZE = 300;
        
        private static readonly int VisibleHash = Animator.StringToHash("Visible");
        
        [SerializeField] private Image _navigationImage;
        [SerializeField] private Text _navigationTimer;
        [SerializeField] private Animator _animator;

        private bool _initialized;
        
        public Signal PressedShopSignal = new Signal();

        public bool Initialized => _initialized;

        /// <summary>
        /// A null sprite deactivates the object and leaves `_initialized` unchanged.
        /// </summary>
        public void Initialize(Sprite navigationSprite)
        {
            if (navigationSprite == null)
            {
                gameObject.SetActive(false);
                return;
            }

            _navigationImage.sprite = navigationSprite;
            _navigationImage.SetNativeSize();
            _initialized = true;
            gameObject.SetActive(true);

            // Each axis is clamped independently, so the aspect ratio is not kept; a 420×200 image
            // becomes 300×200.
            _navigationImage.rectTransform.sizeDelta = new Vector2(
                Mathf.Clamp(_navigationImage.rectTransform.sizeDelta.x, 0, MAX_NAV_SIZE),
                Mathf.Clamp(_navigationImage.rectTransform.sizeDelta.y, 0, MAX_NAV_SIZE));
        }
        
        /// <summary>
        /// Clears the flag and the timer text as well, so a later offer does not briefly show stale
        /// time.
        /// </summary>
        public void Deactivate()
        {
            _initialized = false;
            _navigationTimer.text = string.Empty;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Visibility is animated through the Visible bool, separately from the GameObject active
        /// state set by Initialize and Deactivate.
        /// </summary>
        public void SetVisibility(bool visible)
        {
            _animator.SetBool(VisibleHash, visible);
        }
        
        public void PressedMe()
        {
            PressedShopSignal.Dispatch();
        }

        public void SetActiveTimer(bool active)
        {
            _navigationTimer.gameObject.SetActive(active);
        }

        /// <summary>
        /// Called by the sale timer; the formatting is shared with ShopSpecialOfferView.
        /// </summary>
        public void SetSaleTime(TimeSpan timeSpan)
        {
            _navigationTimer.text = ShopSpecialOfferView.GetSaleTime(timeSpan);
        }

        /// <summary>
        /// Replaces the countdown with fixed text once the sale ends.
        /// </summary>
        public void SetSaleEnd()
        {
            _navigationTimer.text = TICKER_ENDING_TEXT;
        }
    }
}
