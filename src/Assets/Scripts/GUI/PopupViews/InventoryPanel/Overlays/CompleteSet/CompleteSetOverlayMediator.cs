/*
 * Plays the complete-set animation for a newly received dice and can apply that dice to the
 * player's appearance. ShowCompleteSet resets the per-run flags and plays the view. After the
 * opening animation, a delayed call hides the view if it is still playing. When the whole
 * animation completes, a callback decides how to finish. If the player chose to use the dice, it
 * waits DELAY_BEFORE_APPEARENCE_CHANGE and then either ends at once if the appearance change has
 * finished, or shows a transparent overlay until it does. Both paths end with
 * CompleteSetClosedSignal, and dice analytics are sent when the animation completes.
 */
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.OverlayPopup;
using BoardKings.Analytics;
using BoardKings.Game.Communication;
using BoardKings.Game.DisplayManager;
using BoardKings.Gatcha;
using BoardKings.Inventory;
using BoardKings.Player;
using BoardKings.Themes;
using BoardKings.Themes.Signals;
using BoardKings.Utils.DelayDispatch;
using MideRel.Configuration.Interfaces;

namespace BoardKings.GUI.InventoryPanel
{
    public class CompleteSetOverlayMediator : BaseOverlayPopupMediator<CompleteSetOverlayView>, IDisplayBorrower
    {
        /// <summary>
        /// Seconds after the opening animation before the view is hidden automatically.
        /// </summary>
        private const float IDLE_TIME_FOR_DICE_COMPLETE_SET = 3f;
        private const float DELAY_BEFORE_APPEARENCE_CHANGE = 0.6f;
        
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IOverlayManager OverlayManager { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IVendingMachineModel VendingMachineModel { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        [Inject]
        public PlayerCompletedSetSignal ShowCompleteSetSignal { get; set; }

        [Inject]
        public CompleteSetClosedSignal CompleteSetClosedSignal { get; set; }

        [Inject]
        public ResponseChangeAppearanceSuccessSignal ResponseChangeAppearanceSuccessSignal { get; private set; }

        /// <summary>
        /// True from Play until the animation-complete callback; the idle timer hides the view only
        /// while this holds.
        /// </summary>
        private bool _isPlaying;
        private int _receivedDiceId;
        /// <summary>
        /// Set by the use click; it chooses the path that waits for the appearance change.
        /// </summary>
        private bool _useDice;
        /// <summary>
        /// Set when the appearance change promise settles, whether it succeeds or fails, because
        /// Finally is used.
        /// </summary>
        private bool _changeAppearanceDone;
        /// <summary>
        /// Non-null only while the waiting overlay is shown; it tells the promise callback to hide
        /// the overlay and finish.
        /// </summary>
        private string _overlayToken;

        public override void OnRegister()
        {
            base.OnRegister();
            ShowCompleteSetSignal.AddListener(ShowCompleteSet);
            MediatedView.OnUseDiceClicked.AddListener(OnUseDiceClick);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            ShowCompleteSetSignal.RemoveListener(ShowCompleteSet);
            MediatedView.OnUseDiceClicked.RemoveListener(OnUseDiceClick);
        }

        public virtual void ShowCompleteSet(int receivedDiceId)
        {
            // Reset at the start of each run so flags from a previous set do not carry over.
            _overlayToken = null;
            _useDice = false;
            _changeAppearanceDone = false;
            _receivedDiceId = receivedDiceId;
            _isPlaying = true;
            MediatedView.DiceSprite.sprite = ThemeAssetsLoader.LoadFlatDice(receivedDiceId);
            MediatedView.Play();
            // AddOnce on both view signals, so the handlers belong to this run only.
            MediatedView.OpenCompletSetAnimationComplete.AddOnce(OnOpenCompletSetAnimationComplete);
            MediatedView.AnimationComplete.AddOnce(() =>
            {
                _isPlaying = false;
                if (_useDice)
                {
                    // Example: if the change finishes 0.3 s after the animation ends, the flag is
                    // already set at 0.6 s and no overlay appears; if it finishes at 2 s, an
                    // overlay is shown from 0.6 s to 2 s.
                    DelayedDispatcher.Dispatch(ShowOverlayUntilChangeAppearanceDone, DELAY_BEFORE_APPEARENCE_CHANGE);
                }
                else
                {
                    OnCompleteSetDone();
                }
                
                // Reports whether the dice was used, as it stands when the animation completes.
                VendingMachineModel.HandleAddDiceAnalytics(_receivedDiceId, true, _useDice);
            });
        }

        public void OnUseDiceClick()
        {
            _useDice = true;
            
            var changeAppearanceData = new ChangeAppearanceData
            {
                AvatarId = null,
                BoardThemeId = null,
                DiceId = _receivedDiceId,
            };

            InventoryModel
                .ChangeAppearence(changeAppearanceData, ChangeAppearanceSourceType.DiceUnlock)
                .Finally(() =>
                {
                    _changeAppearanceDone = true;
                    // If the overlay is not up yet, finishing is left to
                    // ShowOverlayUntilChangeAppearanceDone, which sees the flag set and ends
                    // directly.
                    if (_overlayToken != null)
                    {
                        OverlayManager.Hide(_overlayToken);
                        OnCompleteSetDone();
                    }
                });
        }

        private void OnCompleteSetDone()
        {
            CompleteSetClosedSignal.Dispatch();
        }

        private void OnOpenCompletSetAnimationComplete()
        {
            // The hide is delayed by the idle time and skipped if the animation has already
            // completed by then.
            DelayedDispatcher.Dispatch(HideCompleteSet, IDLE_TIME_FOR_DICE_COMPLETE_SET);
        }

        private void HideCompleteSet()
        {
            if (_isPlaying)
            {
                MediatedView.Hide();
            }
        }

        private void ShowOverlayUntilChangeAppearanceDone()
        {
            if (!_changeAppearanceDone)
            {
                // The out token is stored so the promise callback can hide this overlay and
                // finish.
                OverlayManager.Show(OverlayType.Transparent, out _overlayToken);
            }
            else
            {
                OnCompleteSetDone();
            }
        }
    }
}
