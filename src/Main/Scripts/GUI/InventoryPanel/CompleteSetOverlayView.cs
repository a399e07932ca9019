/*
 * Popup that ends the complete-set reward. Awake caches the Image on the dice object. When the
 * show animation ends, the popup raises OpenCompletSetAnimationComplete. A use-dice click raises
 * OnUseDiceClicked and then hides the popup. Play clears the hide-animation flag before deferring
 * to the base popup, so each new showing starts with the flag unset.
 */
using BoardKings.GUI.OverlayPopup;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.InventoryPanel
{
    public class CompleteSetOverlayView : BaseOverlayPopupView
    {
        [SerializeField] private GameObject _dice;
        [SerializeField] private GameObject _diceOutOfPopupHolder;
        [SerializeField] private AnimationCurve _diceSendToInventoryAnimationCurve;
        [SerializeField] private Vector3 _diceSendToInventoryEndScale;

        public readonly Signal OpenCompletSetAnimationComplete = new Signal();
        public readonly Signal OnUseDiceClicked = new Signal();
        public Image DiceSprite { get; private set; }

        private Transform _diceOriginalParent;
        /// <summary>
        /// Cleared by Play and set on the first hide-animation start after that; the base handler
        /// runs on every start either way.
        /// </summary>
        private bool _hideAnimationStarted = false;

        protected override void Awake()
        {
            // DiceSprite stays null until Awake has run, so callers must not read it earlier.
            DiceSprite = _dice.GetComponent<Image>();
        }

        public void Play()
        {
            _hideAnimationStarted = false;
            base .Play();
        }

        protected override void OnHideAnimationStarted()
        {
            base.OnHideAnimationStarted();

            if (_hideAnimationStarted)
            {
                return;
            }

            _hideAnimationStarted = true;
        }

        protected override void OnShowAnimationEnded()
        {
            base.OnShowAnimationEnded();
            OpenCompletSetAnimationComplete.Dispatch();
        }

        public void OnUseDiceClick()
        {
            // Listeners receive the click before Hide begins closing the popup.
            OnUseDiceClicked.Dispatch();
            Hide();
        }
    }
}
