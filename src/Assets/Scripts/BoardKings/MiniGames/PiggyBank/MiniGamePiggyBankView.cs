/*
 * Runs one piggy bank mini-game through an animator. Setup waits up to five seconds for the UI
 * canvas, places and orients the piggy bank, and caches the idle, hit and recoil state behaviours.
 * Interactive games also get a tap UI whose slider follows the hammer's swing. A tap freezes the
 * slider value as MiniGameResult. Execution maps that value to a carrot amount type, triggers the
 * swing, raises OnHammerHit when the hit state exits, and raises OnRecoilExit when the recoil
 * state exits. Non-interactive games execute as soon as setup completes.
 */
using System;
using System.Collections;
using BoardKings.GameCamera;
using BoardKings.MiniGames.BaseMiniGame;
using BoardKings.MiniGames.PiggyBank.StateMachine;
using BoardKings.MiniGames.PiggyBank.UI;
using BoardKings.GUI.UICanvas;
using MideRel.Logs;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.MiniGames.PiggyBank
{
    public class MiniGamePiggyBankView : BaseMiniGameView<MiniGamePiggyBankConfig>
    {
        #region Constants

        private const float MINIGAME_SETUP_TIMEOUT_DURATION = 5f;

        public const int BREAK_EFFECT_PARTICLE_COUNT = 7;

        /// <summary>
        /// These are exclusive upper bounds on MiniGameResult. Below 0.66 gives Small, from 0.66 up
        /// to 0.83 gives Medium, and 0.83 or above gives Large; for example, 0.7 gives Medium.
        /// </summary>
        public const float SMALL_CARROT_AMT_INDICATE_THRESH = 0.66f;
        public const float MEDIUM_CARROT_AMT_INDICATE_THRESH = 0.83f;

        #endregion

        #region Serialized

        [SerializeField] private Transform _explosionOriginPivot;

        [SerializeField] private Animator _animator;

        [SerializeField] private Transform _hammerTransform;
        [SerializeField] private Transform _hammerRotationIndicator1;
        [SerializeField] private Transform _hammerRotationIndicator2;
        [SerializeField] private MiniGamePiggyBankUI _miniGameUIPrefab;
        [SerializeField] private Transform _cameraPositionPivot;
        [SerializeField] private Transform _cameraLookAtPivot;
        [SerializeField] private CameraShakeData _actionShake;
        [SerializeField] private Transform _uiIndicatorPivot;

        #endregion
        
        #region Animator

        /// <summary>
        /// Hashed once so triggers are set by id instead of by string on every call.
        /// </summary>
        public static readonly int AnimatorIdleTrigger = Animator.StringToHash("Idle");
        public static readonly int AnimatorExecuteTrigger = Animator.StringToHash("Execute");

        #endregion
        
        #region Private

        private MiniGamePiggyBankIdleState _idleState;
        private MiniGamePiggyBankHitState _hitState;
        private MiniGamePiggyBankRecoilState _recoilState;
        private IMainUICanvas _mainUICanvas;
        private MiniGamePiggyBankUI _miniGameUI;

        private IJellyLogger _logger;

        private float _maxAngleRange;

        #endregion

        #region Public

        public readonly Signal OnPlayerTap = new Signal();
        public readonly Signal OnRecoilExit = new Signal();
        public readonly Signal<CarrotAmountType> OnHammerHit = new Signal<CarrotAmountType>();

        public Transform UIIndicatorPivot { get { return _uiIndicatorPivot;} }

        public float MiniGameResult { get; private set; }
        public bool IsResultKnown { get; private set; }
        public bool IsInteractive { get; private set; }

        /// <summary>
        /// Set by the mediator when the server's gain is zero and reset at every setup. When set,
        /// it takes precedence over MiniGameResult in choosing the carrot type.
        /// </summary>
        public bool NoCarrotsResult;

        public CameraShakeData CameraShakeData { get { return _actionShake; } }
        
        #endregion

        #region Initialize

        public void Initialize(IJellyLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// True only while a non-null canvas is supplied; the setup coroutine polls it.
        /// </summary>
        private bool _hasAllDependantSystems;
        
        public void SetupDependencies(IMainUICanvas mainUICanvas)
        {
            _mainUICanvas = mainUICanvas;
            _hasAllDependantSystems = mainUICanvas != null;
        }

        #endregion

        #region Getters

        public Vector3 CameraWorldPosition
        {
            get { return _cameraPositionPivot.position; }
        }

        public Vector3 CameraLookAtWorldPosition
        {
            get { return _cameraLookAtPivot.position; }
        }

        #endregion

        #region Button Callback

        /// <summary>
        /// The view's OnPlayerTap, which the mediator answers by calling this, is only raised by
        /// the tap handler that interactive setups attach, so _miniGameUI exists here. Setting
        /// IsResultKnown makes OnPlayerTapCheck ignore any further taps.
        /// </summary>
        public float StopOnResult()
        {
            _idleState.OnUpdate -= UpdateAimSlider;
            MiniGameResult = _miniGameUI.WinPercent;
            IsResultKnown = true;

            return MiniGameResult;
        }

        #endregion

        #region Mini Game Methods

        protected override IEnumerator SetupMiniGame(MiniGamePiggyBankConfig config)
        {
            var setupStartTime = Time.time;

            // When the canvas is missing, the loop polls once per frame. After more than 5 seconds
            // it logs a warning and forces cleanup instead of finishing setup.
            while (!_hasAllDependantSystems)
            {
                yield return null;

                if (Time.time - setupStartTime > MINIGAME_SETUP_TIMEOUT_DURATION)
                {
                    _logger.Log("Minigame timedout", LogLevelType.Warn);
                    ForceCleanup();
                    yield break;
                }
            }

            IsInteractive = config.IsInteractive;

            IsResultKnown = false;
            MiniGameResult = 0;
            NoCarrotsResult = false;

            // The UI is created only for interactive games and reused while it exists. Cleanup
            // destroys it, so the next interactive setup builds a new one.
            if (_miniGameUI == null && IsInteractive)
            {
                _miniGameUI = (MiniGamePiggyBankUI) Instantiate(_miniGameUIPrefab);
            }

            // The angle between the two indicator rotations is the full swing range used to
            // normalise the slider.
            _maxAngleRange = Quaternion.Angle(_hammerRotationIndicator1.localRotation,
                _hammerRotationIndicator2.localRotation);

            // LookRotation with the negated vector makes the piggy bank's forward axis point
            // against config.PiggyBankForward, keeping world up as up.
            transform.rotation = Quaternion.LookRotation(-config.PiggyBankForward, Vector3.up);
            transform.position = config.PiggyBankPosition;

            _animator.SetTrigger(AnimatorIdleTrigger);
            // GetBehaviour returns the first matching StateMachineBehaviour on the animator's
            // controller; the code below expects each of these to exist.
            _idleState = _animator.GetBehaviour<MiniGamePiggyBankIdleState>();
            _hitState = _animator.GetBehaviour<MiniGamePiggyBankHitState>();
            _recoilState = _animator.GetBehaviour<MiniGamePiggyBankRecoilState>();
            _idleState.OnUpdate += UpdateAimSlider;

            if (config.IsInteractive)
            {
                _miniGameUI.PutInCanvas(_mainUICanvas.Canvas);
                _miniGameUI.OnClick += OnPlayerTapCheck;
            }

            if (!config.IsInteractive)
            {
                // AddOnce makes a non-interactive game execute right after this setup, with no
                // tap. MiniGameResult is still 0 then, so unless NoCarrotsResult is set it lands
                // on Small.
                MiniGameSetupComplete.AddOnce(Execute);
            }
        }

        protected override IEnumerator ExecuteMiniGame()
        {
            CarrotAmountType carrotAmountType;

            if (NoCarrotsResult)
            {
                carrotAmountType = CarrotAmountType.None;
            }
            else
            {
                if (MiniGameResult < SMALL_CARROT_AMT_INDICATE_THRESH)
                    carrotAmountType = CarrotAmountType.Small;
                else if (MiniGameResult < MEDIUM_CARROT_AMT_INDICATE_THRESH)
                    carrotAmountType = CarrotAmountType.Medium;
                else
                    carrotAmountType = CarrotAmountType.Large;
            }

            // The slider is detached again here because non-interactive games reach execution
            // without calling StopOnResult.
            _idleState.OnUpdate -= UpdateAimSlider;

            _animator.SetTrigger(AnimatorExecuteTrigger);

            var didHit = false;
            // Each wait sets a local flag from a handler on the state's OnExit and polls it once
            // per frame. The handler is removed once the flag flips.
            Action hitCallback = () => { didHit = true; };
            _hitState.OnExit += hitCallback;

            while (!didHit)
            {
                yield return null;
            }

            _hitState.OnExit -= hitCallback;

            // The hit is reported only after the hit state exits, so the mediator's shake, sound
            // and delayed indicator start from that moment.
            OnHammerHitPiggyBank(carrotAmountType);

            var didFinishRecoil = false;
            Action recoilCallback = () => { didFinishRecoil = true; };

            _recoilState.OnExit += recoilCallback;

            while (!didFinishRecoil)
            {
                yield return null;
            }

            // The recoil end is announced before the final one-second wait, so listeners resetting
            // the camera do not sit through it.
            OnRecoilExit.Dispatch();
            _recoilState.OnExit -= recoilCallback;

            yield return new WaitForSeconds(1f);
        }

        #endregion

        #region User Input

        private void OnPlayerTapCheck()
        {
            if (IsResultKnown)
            {
                return;
            }

            OnPlayerTap.Dispatch();
        }

        #endregion

        #region Aim Slider Delegate

        /// <summary>
        /// Normalised swing: the hammer's angle from the first indicator divided by the full
        /// indicator range. A hammer at 30 degrees of a 60-degree range reads 0.5. Quaternion.Angle
        /// is never negative, so the value carries no direction.
        /// </summary>
        private float MeasureIdleStateSliderPct()
        {
            var angle = Quaternion.Angle(_hammerRotationIndicator1.localRotation, _hammerTransform.localRotation);
            var sliderVal = angle / _maxAngleRange;

            return sliderVal;
        }

        private void UpdateAimSlider()
        {
            _miniGameUI.SliderValue = MeasureIdleStateSliderPct();
        }

        #endregion

        #region Hammer Hit Delegate

        private void OnHammerHitPiggyBank(CarrotAmountType carrotAmountType)
        {
            OnHammerHit.Dispatch(carrotAmountType);
        }

        #endregion

        #region TearDown

        /// <summary>
        /// For interactive games the UI is reparented under this view, its handlers are removed and
        /// it is destroyed. The hit and recoil references are dropped so the next setup fetches
        /// them again.
        /// </summary>
        protected override void CleanUpMiniGame()
        {
            if (IsInteractive)
            {
                _miniGameUI.transform.SetParent(transform, false);
                _miniGameUI.OnClick -= OnPlayerTapCheck;
                _idleState.OnUpdate -= UpdateAimSlider;
                Destroy(_miniGameUI.gameObject);
                _miniGameUI = null;
            }

            _hitState = null;
            _recoilState = null;

            base.CleanUpMiniGame();
        }

        #endregion

        public void SetHammerHeight(float height)
        {
            // Only the world Y changes; X and Z are kept.
            _hammerTransform.position = new Vector3(_hammerTransform.position.x, height, _hammerTransform.position.z);
        }
    }
}
