/*
 * Connects board, building and theme events to the shadow view, deciding when shadows are drawn
 * once and when the shadow camera records continuously. Board creation ends any recording and
 * redraws, graphic changes redraw, and a new theme recolors once the skin data promise resolves.
 * Upgrade animation start and complete signals are counted, so overlapping animations share one
 * recording that ends when the count falls to zero. A coroutine also ends it 5 seconds after the
 * latest start. When the board's world position differs from the last one seen, the mediator moves
 * itself there and re-initializes the view.
 */
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Building.Signals;
using BoardKings.Logs;
using BoardKings.Themes;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using MideRel.Logs;
using RSG;
using strange.extensions.mediation.impl;
using System.Collections;
using UnityEngine;

namespace BoardKings.EffectCamera
{
    public class ShadowSystemMediator : Mediator
    {
        [Inject]
        public BoardCreationFinishedSignal BoardInitializedSignal { get; private set; }

        [Inject]
        public BuildingGraphicChangedSignal BuildingGraphicChangedSignal { get; private set; }

        [Inject]
        public UpgradeAnimationStartedSignal UpgradeStartedSignal { get; private set; }

        [Inject]
        public UpgradeAnimationCompleteSignal UpgradeAnimationCompleteSignal { get; private set; }

        [Inject]
        public ApplyNewThemeSignal ApplyNewThemeSignal { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public ShadowSystemView ShadowSystemView { get; set; }

        private const float TIMEOUT = 5f;
        private const string LOGGER_PREFIX = "ShadowSystem";
        /// <summary>
        /// Upgrade animations started and not yet completed; recording runs while this is above
        /// zero.
        /// </summary>
        private int _animationCount;
        /// <summary>
        /// Seconds since the latest start. Each start resets it, so the timeout counts from the
        /// last start, not the first.
        /// </summary>
        private float _timeout;
        /// <summary>
        /// Starts at Vector3.zero, so a board at the origin skips the reposition here and relies on
        /// the view's own first-draw Initialize.
        /// </summary>
        private Vector3 _oldPosition;
        private IJellyLogger _logger;

        [PostConstruct]
        public void PostConstruct()
        {
            // Runs after injection, so BKLoggingService is set.
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }

        public override void OnRegister()
        {
            BoardInitializedSignal.AddListener(InitializeShadowDrawing);
            UpgradeStartedSignal.AddListener(OnStartRecording);
            UpgradeAnimationCompleteSignal.AddListener(OnEndRecording);
            BuildingGraphicChangedSignal.AddListener(Redraw);
            ApplyNewThemeSignal.AddListener(ChangeShadowColor);

            base.OnRegister();
        }

        public override void OnRemove()
        {
            BoardInitializedSignal.RemoveListener(InitializeShadowDrawing);
            UpgradeStartedSignal.RemoveListener(OnStartRecording);
            UpgradeAnimationCompleteSignal.RemoveListener(OnEndRecording);
            BuildingGraphicChangedSignal.RemoveListener(Redraw);
            ApplyNewThemeSignal.RemoveListener(ChangeShadowColor);
            base.OnRemove();
        }

        private void SetNewBoardPosition(Vector3 position)
        {
            // Unity's Vector3 inequality is approximate, so positions differing by a tiny amount
            // count as equal and skip Initialize.
            if (_oldPosition != position)
            {
                _oldPosition = transform.position = position;

                // Re-pushes the camera-derived shader globals after the move.
                ShadowSystemView.Initialize();
            }
        }

        private void InitializeShadowDrawing()
        {
            // Resets recording, the counter and the timeout coroutine before the first draw of a
            // new board.
            ForceEndRecording();
            Redraw();
        }

        private void Redraw()
        {
            SetNewBoardPosition(BoardModel.BoardWorldPosition);
            ShadowSystemView.RedrawShadows();
        }

        private void ChangeShadowColor(IPromise<IBoardSkinData> skinDataPromise)
        {
            skinDataPromise.Then(skinData =>
            {
                ShadowSystemView.SetNewColor(skinData.ShadowColor.Color);
            });
        }

        private void OnStartRecording()
        {
            SetNewBoardPosition(BoardModel.BoardWorldPosition);

            // Only the first open animation starts recording and the timeout. Example: two starts
            // give a count of 2, one complete leaves 1 with recording still on, and the second
            // complete stops it.
            if (_animationCount == 0)
            {
                ShadowSystemView.StartRecording();
                StartCoroutine(TimeoutCoroutine());
            }
            _timeout = 0;
            _animationCount++;
        }

        private void OnEndRecording()
        {
            _animationCount--;
            // With <= an unmatched complete still ends recording, and ForceEndRecording puts the
            // count back to 0 instead of leaving it negative.
            if (_animationCount <= 0)
            {
                ForceEndRecording();
            }
        }

        private void ForceEndRecording()
        {
            ShadowSystemView.StopRecording();
            // Also cancels the timeout coroutine.
            StopAllCoroutines();
            _animationCount = 0;
        }

        private IEnumerator TimeoutCoroutine()
        {
            // Starts arriving less than 5 s apart keep pushing the timeout back.
            while (_timeout < TIMEOUT)
            {
                _timeout += Time.deltaTime;
                yield return null;
            }

            // Stops the view directly rather than through ForceEndRecording, and logs an error,
            // because this coroutine is ending anyway.
            if (_animationCount > 0)
            {
                ShadowSystemView.StopRecording();
                _timeout = 0;
                _animationCount = 0;
                _logger.Log("Shadow Recording Timed Out, noone triggered OnEndRecording in time", LogLevelType.Error);
            }
        }
    }
}
