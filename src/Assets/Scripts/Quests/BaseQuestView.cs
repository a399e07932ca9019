/*
 * Drives a quest bubble that is anchored to a world point and drawn on the UI canvas. It places
 * itself at that point converted to canvas coordinates, opens and closes through Animator
 * triggers, and mirrors its hover and big-quest flags into Animator bools. The logical enabled
 * flag, set by EnableQuestView and DisableQuestView, gates the AutoHover and BigModeAvailable
 * requests. While the bubble is open, hover and big-quest changes made through the Start and Stop
 * methods are ignored. Initialize must run before positions can sync, and Reset and OnInstatiate
 * return the bubble to a closed, zeroed state for reuse.
 */
using BoardKings.GUI.UICanvas;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace BoardKings.Quests
{
    public abstract class BaseQuestView : View, IBaseQuestView
    {
        /// <summary>
        /// Parameter and state names are hashed once, so each SetTrigger, SetBool and Play call
        /// passes an int instead of hashing the string again. The two triggers start the open and
        /// close transitions.
        /// </summary>
        protected static readonly int AnimationOpenTrigger = Animator.StringToHash("open");
        protected static readonly int AnimationCloseTrigger = Animator.StringToHash("close");

        /// <summary>
        /// Bool parameters kept in step with IsHovering and IsQuestBig by
        /// UpdateAnimationHoveringState and UpdateAnimationBigQuestState.
        /// </summary>
        protected static readonly int AnimationHoveringState = Animator.StringToHash("hovering");
        protected static readonly int AnimationBigQuestState = Animator.StringToHash("bigQuest");
        /// <summary>
        /// State names that ShowClosedState and ShowOpenedState jump to directly, bypassing the
        /// triggers.
        /// </summary>
        protected static readonly int AnimationClosedState = Animator.StringToHash("Closed");
        protected static readonly int AnimationOpenedState = Animator.StringToHash("Opened");

        [SerializeField]
        protected Image _questFill;
        [SerializeField]
        protected Image _questStroke;
        [SerializeField]
        protected Image _questPointerFill;
        [SerializeField]
        protected Image _questPointerStroke;


        [SerializeField]
        protected Button _buyButton;

        [SerializeField]
        protected Text _buyButtonText;

        [SerializeField]
        protected Animator _questAnimator;

        /// <summary>
        /// Null until Initialize runs; SyncQuestCanvasPosition does nothing while it is null.
        /// </summary>
        private IMainUICanvas _mainUICanvas;

        /// <summary>
        /// World point the bubble follows. ApplyAttachmentPosition sets it, each sync converts it
        /// to canvas space, and Reset puts it back to zero.
        /// </summary>
        private Vector3 _questWorldPosition = Vector3.zero;

        /// <summary>
        /// Hovering and big are the applied states sent to the animator. AutoHover and
        /// BigModeAvailable are the requests that UpdateAutoHover and UpdateBigQuest turn into
        /// them.
        /// </summary>
        private bool _isHovering;
        private bool _autoHover;
        private bool _isQuestBig;
        private bool _bigModeAvailable;

        /// <summary>
        /// Set by EnableQuestView and cleared by DisableQuestView and Reset. While it is false,
        /// both requests resolve to stop, so a disabled bubble neither hovers nor shows big.
        /// </summary>
        private bool _isLogicallyEnabled;

        /// <summary>
        /// Raised by QuestBuyClick after the bubble has already been closed without animation.
        /// </summary>
        public readonly Signal QuestBuyClickSignal = new Signal();

        /// <summary>
        /// Raised by OpenBubble while IsOpen is still false, just before it is set.
        /// </summary>
        public readonly Signal OnQuestViewOpen = new Signal();
        
        public void SetSiblingIndex(int index)
        {
            gameObject.transform.SetSiblingIndex(index);
        }

        // Puts the bubble behind the other bubbles of its canvas
        protected void MoveToBack()
        {
            gameObject.transform.SetAsFirstSibling();
        }

        public virtual Vector3 QuestWorldPosition
        {
            get { return _questWorldPosition; }
        }

        /// <summary>
        /// Plain open flag, written by OpenBubble, CloseBubble, FastCloseBubble and Reset, and read
        /// to block hover and big changes while open.
        /// </summary>
        public virtual bool IsOpen { get; set; }

        public bool AutoHover
        {
            get
            {
                return _autoHover;
            }

            set
            {
                if (_autoHover == value)
                {
                    return;
                }

                _autoHover = value;
                // Re-resolves hovering from the new request and the enabled flag. For example,
                // setting true on an enabled, closed bubble makes IsHovering true.
                UpdateAutoHover();
            }
        }

        public bool IsHovering
        {
            get
            {
                return _isHovering;
            }

            // Private, so hovering only changes through StartHovering, StopHovering and Reset. The
            // animator bool is pushed only when the value actually flips.
            private set
            {
                if (_isHovering == value)
                {
                    return;
                }

                _isHovering = value;

                UpdateAnimationHoveringState();
            }
        }

        public bool BigModeAvailable
        {
            get
            {
                return _bigModeAvailable;
            }

            set
            {
                if (_bigModeAvailable == value)
                {
                    return;
                }

                _bigModeAvailable = value;
                // Re-resolves the big-quest state from the new request and the enabled flag, with
                // the same open-bubble guard as hovering.
                UpdateBigQuest();
            }
        }

        public bool IsQuestBig
        {
            get
            {
                return _isQuestBig;
            }

            private set
            {
                if (_isQuestBig == value)
                {
                    return;
                }

                _isQuestBig = value;


                UpdateAnimationBigQuestState();
            }
        }

        /// <summary>
        /// Called from the mediator's PostConstruct. It stores the canvas and places the bubble at
        /// once from the current world position.
        /// </summary>
        public void Initialize(IMainUICanvas mainUiCanvas)
        {
            _mainUICanvas = mainUiCanvas;
            SyncQuestCanvasPosition();
        }

        public void EnableQuestView()
        {
            // Set first because UpdateAutoHover and UpdateBigQuest read it; with it true they
            // apply the AutoHover and BigModeAvailable requests.
            _isLogicallyEnabled = true;
            InternalEnableQuestView();
            _buyButton.interactable = true;
            UpdateAutoHover();
            UpdateBigQuest();
        }

        public void DisableQuestView()
        {
            // Cleared first so the two updates below resolve to StopHovering and StopBigQuest;
            // those still do nothing if the bubble is open.
            _isLogicallyEnabled = false;
            InternalDisableQuestView();
            _buyButton.interactable = false;
            UpdateAutoHover();
            UpdateBigQuest();
        }

        /// <summary>
        /// Projects the stored world position through Camera.main into canvas coordinates and
        /// assigns it as the anchored position, dropping z. The transform must be a RectTransform.
        /// The mediator calls this on every camera move.
        /// </summary>
        public void SyncQuestCanvasPosition()
        {
            if (_mainUICanvas == null)
            {
                return;
            }

            ((RectTransform)transform).anchoredPosition = (Vector2)_mainUICanvas.GetCanvasPosition(Camera.main, _questWorldPosition);
        }

        public virtual void QuestBuyClick()
        {
            // Closes instantly before dispatching, so the bubble is already shut when listeners
            // such as the mediator's buy handler react.
            FastCloseBubble();
            QuestBuyClickSignal.Dispatch();
        }

        /// <summary>
        /// Works as a toggle: calling it on an open bubble plays the close animation instead.
        /// </summary>
        public virtual void OpenBubble()
        {
            if (IsOpen)
            {
                CloseBubble();

                return;
            }
            
            // The last sibling draws on top of the other bubbles under the same parent.
            SortQuestToTop();

            TriggerOpenAnimation();

            // Dispatched before IsOpen becomes true. The base mediator relays it to the other
            // quest mediators, which close their own bubbles.
            OnQuestViewOpen.Dispatch();
            IsOpen = true;
        }

        private void SortQuestToTop()
        {
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// Snaps to the closed pose with no animation, for closes that must take effect at once:
        /// buy click, pool reuse and setup.
        /// </summary>
        protected void FastCloseBubble()
        {
            if (!IsOpen)
            {
                return;
            }

            ShowClosedState();
            IsOpen = false;
        }

        /// <summary>
        /// Animated counterpart of FastCloseBubble. The trigger starts the close transition, and
        /// the flag drops at once rather than when the animation ends.
        /// </summary>
        public virtual void CloseBubble()
        {
            if (!IsOpen)
            {
                return;
            }

            TriggerCloseAnimation();
            IsOpen = false;
        }

        public void StartHovering()
        {
            // While open, hover requests are dropped, so the hover state in effect when the bubble
            // opened stays until a later update after it closes.
            if (IsOpen)
            {
                return;
            }

            IsHovering = true;
        }

        public void StopHovering()
        {
            if (IsOpen)
            {
                return;
            }

            IsHovering = false;
        }

        /// <summary>
        /// Same open guard as hovering: the big-quest bool only changes while the bubble is closed.
        /// </summary>
        public void StartBigQuest()
        {
            if (IsOpen)
            {
                return;
            }

            IsQuestBig = true;
        }

        public void StopBigQuest()
        {
            if (IsOpen)
            {
                return;
            }

            IsQuestBig = false;
        }

        /// <summary>
        /// Returns the view to its pooled default. The flags are cleared through their setters so
        /// the animator bools follow, the closed pose is shown, and the InternalReset hook runs
        /// last.
        /// </summary>
        public void Reset()
        {
            ((RectTransform)transform).anchoredPosition = Vector2.zero;
            IsOpen = false;
            IsHovering = false;
            IsQuestBig = false;
            _isLogicallyEnabled = false;
            _questWorldPosition = Vector3.zero;
            ShowClosedState();
            InternalReset();
        }

        /// <summary>
        /// Re-applies the pose for the current IsOpen value and re-resolves hovering.
        /// UpdateAnimationHoveringState runs even when hovering did not change, because the setter
        /// only pushes to the animator on a change.
        /// </summary>
        protected void ShowCurrentBubbleState()
        {
            if (IsOpen)
            {
                ShowOpenedState();
            }
            else
            {
                ShowClosedState();
            }

            UpdateAutoHover();
            UpdateAnimationHoveringState();
        }

        protected virtual void TriggerOpenAnimation()
        {
            _questAnimator.SetTrigger(AnimationOpenTrigger);
        }

        protected virtual void TriggerCloseAnimation()
        {
            _questAnimator.SetTrigger(AnimationCloseTrigger);
        }

        protected virtual void ShowClosedState()
        {
            // Layer -1 plays the first state found with this name, and normalized time 1 starts at
            // its end, so the closed pose appears at once.
            _questAnimator.Play(AnimationClosedState, -1, 1f);
        }

        protected virtual void ShowOpenedState()
        {
            _questAnimator.Play(AnimationOpenedState, -1, 1f);
        }

        /// <summary>
        /// Example: enabled with AutoHover true calls StartHovering; any other combination calls
        /// StopHovering. Both calls are ignored while the bubble is open.
        /// </summary>
        private void UpdateAutoHover()
        {
            if (_isLogicallyEnabled && AutoHover)
            {
                StartHovering();

                return;
            }

            StopHovering();
        }

        private void UpdateBigQuest()
        {
            if (_isLogicallyEnabled && BigModeAvailable)
            {
                StartBigQuest();

                return;
            }

            StopBigQuest();
        }

        /// <summary>
        /// Virtual so a subclass with a different animator, such as
        /// CanAlmostAffordBuildingQuestView, can skip the bool.
        /// </summary>
        protected virtual void UpdateAnimationHoveringState()
        {
            _questAnimator.SetBool(AnimationHoveringState, IsHovering);
        }

        protected virtual void UpdateAnimationBigQuestState()
        {
            _questAnimator.SetBool(AnimationBigQuestState, IsQuestBig);
        }

        /// <summary>
        /// Empty hooks for subclasses, called from DisableQuestView, EnableQuestView and Reset
        /// respectively.
        /// </summary>
        protected virtual void InternalDisableQuestView()
        {

        }

        protected virtual void InternalEnableQuestView()
        {

        }

        protected virtual void InternalReset()
        {

        }

        /// <summary>
        /// Only stores the point; the bubble does not move until SyncQuestCanvasPosition runs.
        /// </summary>
        protected void ApplyAttachmentPosition(Vector3 worldPosition)
        {
            _questWorldPosition = worldPosition;
        }

        /// <summary>
        /// Called when the mediator takes the bubble from the pool, so it starts closed.
        /// </summary>
        public void OnInstatiate()
        {
            FastCloseBubble();
        }

        /// <summary>
        /// By default an Animator drops its parameter values when its object is disabled, so the
        /// two bools are pushed again on every enable.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateAnimationHoveringState();
            UpdateAnimationBigQuestState();
        }
    }
}
