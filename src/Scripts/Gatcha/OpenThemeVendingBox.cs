/*
 * Vending machine box for choosing a theme. Loading swaps in the open-theme animator controller
 * and hides both the box and its choose-theme button. The Show, Open, Hide and Close sequences
 * each trigger or play an animator state and return a promise from GetExitPromise that settles
 * when that state exits, so callers can chain them. Clicks on the box and on the select button
 * dispatch signals carrying ThemeId.
 */
using BoardKings.Utils;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Gatcha
{
    public class OpenThemeVendingBox : BaseVendingMachineBox
    {
        private const string BOX_HOLDER_OBJECT_NAME = "BoxHolder"; 
    
        [SerializeField]
        private RuntimeAnimatorController _openThemeController;
        [SerializeField]
        private GameObject _chooseThemeButton;
        [SerializeField]
        private Animator _chooseThemeButtonAnimator;

        private Transform _boxHolder;

        /// <summary>
        /// Both signals carry ThemeId so listeners can tell which theme box was clicked.
        /// </summary>
        public readonly Signal<byte> OnBoxClick = new Signal<byte>();
        public readonly Signal<byte> OnSelectThemeClick = new Signal<byte>();

        /// <summary>
        /// The hashes must match the trigger and state names in the controllers. "Open" and "Close"
        /// each serve as both a trigger and a state, so they share a hash.
        /// </summary>
        private static readonly int AnimationStateOpenTrigger = Animator.StringToHash("Open");
        private static readonly int AnimationStateCloseTrigger = Animator.StringToHash("Close");
        private static readonly int AnimationStateScaleUpState = Animator.StringToHash("Scale Up");
        private static readonly int AnimationStateHideButtonState = Animator.StringToHash("HideButton");
        private static readonly int AnimationStateShowButtonState = Animator.StringToHash("ShowButton");
        private static readonly int AnimationStateCloseState = Animator.StringToHash("Close");
        private static readonly int AnimationStateOpenState = Animator.StringToHash("Open");
        private static readonly int AnimationStateScaleDownState = Animator.StringToHash("Scale Down");

        public byte ThemeId { get; set; }

        /// <summary>
        /// Found on first access as the first node whose name starts with "BoxHolder", then cached.
        /// If the search finds nothing, the field stays null and the search repeats on the next
        /// access.
        /// </summary>
        protected Transform BoxHolder
        {
            get
            {
                return _boxHolder ?? (_boxHolder = GameObjectUtils.FindStartsWithNamedNode(gameObject, BOX_HOLDER_OBJECT_NAME));
            }
            set
            {
                _boxHolder = value;
            }
        }

        /// <summary>
        /// Replaces the controller with the theme one, then keeps the box and button hidden until
        /// the show or open sequence runs.
        /// </summary>
        protected override void InnerLoadBox()
        {
            Animator.runtimeAnimatorController = _openThemeController;
            HideBox();
            GameObjectUtils.SafeSetActive(_chooseThemeButton, false);
        }

        /// <summary>
        /// The choose button appears only when asked. The returned promise settles when the "Open"
        /// state exits.
        /// </summary>
        public IPromise OpenSequence(bool showChooseButton)
        {
            if (showChooseButton)
            {
                GameObjectUtils.SafeSetActive(_chooseThemeButton, true);
                _chooseThemeButtonAnimator.SetTrigger(AnimationStateShowButtonState);
            }
            Animator.SetTrigger(AnimationStateOpenTrigger);
            return AnimatorBehaviour.GetExitPromise(AnimationStateOpenState);
        }

        public IPromise ShowSequence()
        {
            ShowBox();
            return AnimatorBehaviour.GetExitPromise(AnimationStateScaleUpState);
        }

        /// <summary>
        /// Animator.Play jumps straight to "Scale Down" from any state instead of waiting for a
        /// transition. The button's hide trigger is sent only if the button is active.
        /// </summary>
        public IPromise HideSequence()
        {
            if (_chooseThemeButton.activeSelf)
            {
                _chooseThemeButtonAnimator.SetTrigger(AnimationStateHideButtonState);
            }
            Animator.Play(AnimationStateScaleDownState);
            return AnimatorBehaviour.GetExitPromise(AnimationStateScaleDownState);
        }

        /// <summary>
        /// The button is deactivated at once, with no hide animation.
        /// </summary>
        public IPromise CloseSequence()
        {
            GameObjectUtils.SafeSetActive(_chooseThemeButton, false);
            Animator.SetTrigger(AnimationStateCloseTrigger);
            return AnimatorBehaviour.GetExitPromise(AnimationStateCloseState);
        }

        /// <summary>
        /// The parent argument is ignored; boxes are always parented under BoxHolder.
        /// </summary>
        public override void LoadBox(GameObject boxObject, Transform parent = null)
        {
            base.LoadBox(boxObject, BoxHolder);
        }

        public void OnBoxClicked()
        {
            OnBoxClick.Dispatch(ThemeId);
        }

        public void OnSelectBoxClicked()
        {
            OnSelectThemeClick.Dispatch(ThemeId);
        }
    }
}
