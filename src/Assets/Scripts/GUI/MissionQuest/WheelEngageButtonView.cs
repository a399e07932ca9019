/*
 * Drives the engage button on the mission wheel and keeps its Animator, icons, colours and energy
 * bar in step. SetVisualState picks a state, applies its colours and sets Animator triggers and
 * bools. It also enables input only in the Idle state. UpdateEnergy passes energy to the bar,
 * counting up gradually on a gain. Icon swaps run either at once or from Animator state enter and
 * exit callbacks, which are hooked in OnEnable and unhooked in OnDisable. ShowHideEnergy slides
 * the energy bar between its recorded position and a lower hidden one.
 */
#pragma warning disable

using System;
using BoardKings.EngageButton;
using BoardKings.GUI.MissonQuest;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MideRel.Extensions;
using Assets.Scripts.Utils.GUI;
using BoardKings.Utils.Animation;
using BoardKings.Utils.DelayDispatch;
using DG.Tweening;
using Extensions = MideRel.Extensions;
using Object = UnityEngine.Object;
using RSG;

namespace BoardKings.GUI.MissionQuest
{
    public class WheelEngageButtonView : BaseEngageButtonView<BoardKings.GUI.MissonQuest.WheelEngageButtonVisualStateType, WheelEngageButtonVisualState>
    {
        private const float CURRENCY_GRADUAL_CHANGE_DURATION = 0.3f;
        private const float GAINED_ENERGY_DELAY = 0.5f;
        private const float VISUAL_CHANGE_DURATION = 0.25f;

        /// <summary>
        /// Marks that no energy value has been received yet, so the first UpdateEnergy call sets
        /// the bar directly instead of animating.
        /// </summary>
        private const int NULL_ENERGY = -1;

        /// <summary>
        /// How far below its recorded position the energy bar sits when hidden: a recorded y of 40
        /// gives a hidden y of -60.
        /// </summary>
        private const float ENERGY_Y_POSITION_DELTA = 100f;

        private const Ease VISUAL_CHANGE_EASE = Ease.OutQuad;

        private static readonly int ShowTriggerHash = Animator.StringToHash("showButton");
        /// <summary>
        /// The same hash serves as the Animator bool parameter set in SetVisualState and as a state
        /// name checked in the enter and exit callbacks.
        /// </summary>
        private static readonly int EmptyEnergyHash = Animator.StringToHash("EmptyEnergy");
        private static readonly int ChangeIconTriggerHash = Animator.StringToHash("ChangeIcon");
        private static readonly int RollEnterStateHash = Animator.StringToHash("IconRollEnter");
        private static readonly int RollIdleStateHash = Animator.StringToHash("IconRollIdle");
        /// <summary>
        /// The icon-change state has the same name as its trigger, so OnExitAnimationState can spot
        /// it with the trigger hash.
        /// </summary>
        private static readonly int ChangeIconStateHash = ChangeIconTriggerHash;

        [SerializeField]
        [Tooltip("icons to be tinted when visual state changes")]
        private Graphic[] _buttonGraphics;

        [SerializeField]
        private GameObject _walkIcon;

        [SerializeField]
        private GameObject _fightIcon;

        [SerializeField]
        private GameObject _continueIcon;

        [SerializeField]
        private MissionQuestEnergyBarView _missionEnergyBar;

        [SerializeField]
        private GameObject _continueButtonNormal;

        [SerializeField]
        private GameObject _continueButtonTutorial;

        public event Action OnEmptyAnimationDone;

        private GradualUpdater _gradualUpdater;
        /// <summary>
        /// Last whole number sent to the bar during a gradual count, so the bar is only refreshed
        /// when the integer part changes.
        /// </summary>
        private int _intermediateValue;
        /// <summary>
        /// Energy most recently passed in. It starts at the sentinel, and SetVisualState also reads
        /// it to decide whether the button shows as empty.
        /// </summary>
        private int _previousEnergy = NULL_ENERGY;
        private DelayedDispatcher _delayedDispatcher = new DelayedDispatcher();
        private bool _isEmptyEnergy;
        private bool _isFighting;
        private float _energyBarLocalYPosition;
        private string _currentDelayToken = string.Empty;
        /// <summary>
        /// When true, UpdateIcons shows the continue icon in place of both the fight and the walk
        /// icon.
        /// </summary>
        public bool IsInTrailTransition { get; set; }

        public bool ContinueAsTutorialState { get; set; }

        [PostConstruct]
        public void PostConstruct()
        {
            SetVisualState(BoardKings.GUI.MissonQuest.WheelEngageButtonVisualStateType.Disabled, true);
        }

        protected override void Awake()
        {
            base.Awake();
            // The y position recorded here is what ShowHideEnergy treats as the shown position, so
            // it must be read before any hide tween moves the bar.
            _gradualUpdater = new GradualUpdater(0.5f, 0.75f, 0);
            _energyBarLocalYPosition = _missionEnergyBar.transform.localPosition.y;
        }

        protected override void OnEnable()
        {
            // Rebind and a zero-time Update put the Animator back into its default state each time
            // the object is enabled, before the listeners are attached.
            _animator.Rebind();
            _animator.Update(0f);
            // Subscriptions made here are removed in OnDisable, so every enable and disable pair
            // leaves exactly one handler.
            OnRelease += OnReleased;
            AddAnimationListeners();
        }

        protected override void OnDisable()
        {
            OnRelease -= OnReleased;
            RemoveAnimationListeners();
        }

        public IPromise ShowHideEnergy(bool isShow, bool immediate = false)
        {
            float pos = isShow ? _energyBarLocalYPosition : _energyBarLocalYPosition - ENERGY_Y_POSITION_DELTA;
            if (immediate)
            {
                _missionEnergyBar.transform.localPosition = new Vector3(_missionEnergyBar.transform.localPosition.x, pos,
                    _missionEnergyBar.transform.localPosition.z);
                return Promise.Resolved();
            }
            var promise = new Promise();
            // Showing takes 0.5 s after a 0.5 s delay; hiding takes 1 s after a 0.2 s delay. The
            // promise resolves when the tween completes.
            float duration = isShow ? 0.5f : 1f;
            float delay = isShow ? 0.5f : 0.2f;
            _missionEnergyBar.transform.DOLocalMoveY(pos, duration).SetEase(VISUAL_CHANGE_EASE).SetDelay(delay).OnComplete(promise.Resolve);
            return promise;
        }

        public void ChangeIcon(bool isFighting, bool immediatly = true)
        {
            _isFighting = isFighting;
            // Immediate swaps the icons now; otherwise the trigger plays the change animation and
            // UpdateIcons runs when that state exits.
            if (immediatly)
            {
                UpdateIcons();
            }
            else
            {
                _animator.SetTrigger(ChangeIconTriggerHash);
            }
        }

        public override void SetVisualState(BoardKings.GUI.MissonQuest.WheelEngageButtonVisualStateType stateType, bool immediately = false)
        {
            // Repeating the current state does nothing, including any request to apply it
            // immediately.
            if (stateType == _currentVisualType)
            {
                return;
            }

            // Read before _currentVisualType is overwritten, so that the show trigger fires only
            // on a move out of Hidden.
            bool wasHidden = _currentVisualType == BoardKings.GUI.MissonQuest.WheelEngageButtonVisualStateType.Hidden;
            _currentVisualType = stateType;
            ApplyVisualStateImmediate(stateType);

            ResetTriggers();
            if (immediately)
            {
                _animator.SetTrigger(ImmediateTriggerHash);
            }

            // A held press keeps its highlight; otherwise the highlight from a previous press is
            // cleared.
            if (!IsPressed)
            {
                GameObjectUtils.SafeSetActive(_highlightImage.gameObject, false);
            }

            if (_currentVisualType != WheelEngageButtonVisualStateType.Hidden && wasHidden)
            {
                _animator.SetTrigger(ShowTriggerHash);
            }

            // Zero, a negative value and the initial sentinel all count as empty energy.
            _isEmptyEnergy = _previousEnergy <= 0;
            _animator.SetBool(EmptyEnergyHash, _isEmptyEnergy);
            _missionEnergyBar.ShowHideText(true);

            // Input is disabled first, and only the Idle case turns it back on.
            IsInteractable = false;
            switch (stateType)
            {
                case WheelEngageButtonVisualStateType.Hidden:
                    _animator.SetTrigger(HideTriggerHash);
                    SetIdleState();
                    break;
                case WheelEngageButtonVisualStateType.Spin:
                    _animator.SetBool(RollHash, true);
                    break;
                case WheelEngageButtonVisualStateType.Idle:
                    SetIdleState();
                    IsInteractable = true;
                    break;
                case WheelEngageButtonVisualStateType.Disabled:
                    SetIdleState();
                    break;
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            GameObjectUtils.SafeSetActive(_highlightImage.gameObject, true);
            _highlightImage.DOColor(_pressedColor, VISUAL_CHANGE_DURATION).SetEase(Ease.OutCirc);
        }

        private void OnReleased()
        {
            GameObjectUtils.SafeSetActive(_highlightImage.gameObject, false);
        }

        public void UpdateEnergy(int energy)
        {
            // First value: set the bar without animation, so the initial display does not count up
            // from zero.
            if (_previousEnergy == NULL_ENERGY)
            {
                _previousEnergy = energy;
                _missionEnergyBar.SetEnergy(energy);
            }
            else
            {
                if (energy == _previousEnergy)
                {
                    return;
                }

                ResetDelayedCalls();
                // A gain, or any change while a count is still running, restarts the gradual count
                // from the previous value. A drop with no count running jumps straight to the new
                // value. For example, 5 then 8 counts up from 5 to 8, while 5 then 2 with nothing
                // running sets 2 at once.
                if (energy - _previousEnergy > 0 || _gradualUpdater.IsUpdating)
                {
                    _intermediateValue = _previousEnergy;

                    // The callback truncates each float to an int. Values 3.2 and 3.7 both give 3,
                    // so only one SetEnergy call is made for them.
                    _gradualUpdater.UpdateResourceGradually(energy, _previousEnergy, (float value, bool done) =>
                    {
                        var newInt = (int)value;
                        if (_intermediateValue != newInt)
                        {
                            _missionEnergyBar.SetEnergy((int)value);
                            _intermediateValue = newInt;
                        }
                    });
                    // Stored at once rather than when the count finishes, so the next call
                    // compares against the target value.
                    _previousEnergy = energy;
                }
                else
                {
                    _missionEnergyBar.SetEnergy(energy);
                    _previousEnergy = energy;
                }
            }
        }

        private void AddAnimationListeners()
        {
            if (_animator == null)
            {
                return;
            }

            // GetBehaviour returns the first state machine behaviour of this type on the
            // controller; with none, no icon or empty-energy callbacks are received.
            var animatorState = _animator.GetBehaviour<EngagedAnimatorRootState>();
            if (animatorState == null)
            {
                return;
            }

            animatorState.EnterSignal.AddListener(OnEnterAnimationState);
            animatorState.ExitSignal.AddListener(OnExitAnimationState);

        }

        private void RemoveAnimationListeners()
        {
            if (_animator == null)
            {
                return;
            }

            var animatorState = _animator.GetBehaviour<EngagedAnimatorRootState>();
            if (animatorState == null)
            {
                return;
            }

            animatorState.EnterSignal.RemoveListener(OnEnterAnimationState);
            animatorState.ExitSignal.RemoveListener(OnExitAnimationState);
        }

        private void OnEnterAnimationState(Animator animator, AnimatorStateInfo animationState, int layerIndex)
        {
            // Entering the roll, empty-energy or engage states refreshes the icons, so they match
            // the current flags whenever these animations start.
            if (animationState.shortNameHash == RollEnterStateHash || animationState.shortNameHash == RollIdleStateHash
                || animationState.shortNameHash == EmptyEnergyHash || animationState.shortNameHash == EngageEnterStateHash)
            {
                UpdateIcons();
            }
        }


        private void OnExitAnimationState(Animator animator, AnimatorStateInfo animationState, int layerIndex)
        {
            if (animationState.shortNameHash == EmptyEnergyHash)
            {
                // Raised when the empty-energy animation state exits, so listeners can act after
                // it has finished playing.
                OnEmptyAnimationDone.SafeInvoke();
            }

            if (animationState.shortNameHash == ChangeIconStateHash)
            {
                UpdateIcons();
            }
        }
        private void UpdateIcons()
        {
            // The fight, walk and continue icons are toggled together from the two flags, and
            // exactly one of them ends up active.
            GameObjectUtils.SafeSetActive(_fightIcon, _isFighting && !IsInTrailTransition);
            GameObjectUtils.SafeSetActive(_walkIcon, !_isFighting && !IsInTrailTransition);
            GameObjectUtils.SafeSetActive(_continueIcon, IsInTrailTransition);

            // The continue button uses either its normal or its tutorial variant; exactly one of
            // them is active.
            GameObjectUtils.SafeSetActive(_continueButtonNormal, !ContinueAsTutorialState);
            GameObjectUtils.SafeSetActive(_continueButtonTutorial, ContinueAsTutorialState);
        }

        private void ResetDelayedCalls()
        {
            // Cancels the pending delayed call, if any, and clears the token so it is not
            // cancelled twice.
            if (!Extensions.CollectionExtensions.IsNullOrEmpty(_currentDelayToken))
            {
                _delayedDispatcher.Cancel(_currentDelayToken);
                _currentDelayToken = string.Empty;
            }
        }

        protected override void SetStateColors(WheelEngageButtonVisualState state)
        {
            foreach (var colorImage in _colorImages)
            {
                // Fill colours on the base images and the icon tints below both tween over the
                // same 0.25 s with the same ease, so they change together.
                colorImage.DOColor(state.FillColor, VISUAL_CHANGE_DURATION).SetEase(VISUAL_CHANGE_EASE);
            }
            SetIconColors(state.IconTintColor);
        }

        private void SetIconColors(Color stateIconTintColor)
        {
            foreach (Graphic graphic in _buttonGraphics)
            {
                graphic.DOColor(stateIconTintColor, VISUAL_CHANGE_DURATION).SetEase(VISUAL_CHANGE_EASE);
            }
        }
    }
}
