/*
 * Base for reward video sequence commands. Before retaining, it creates a logger and, unless
 * AutoShowOverlay is overridden to false, shows an invisible overlay whose clicks go to
 * OnOverlayClick. The overlay token is kept so release or fail hides the overlay once. HideOverlay
 * clears the token, so the checks in PreRelease and PreFail stop a second hide.
 */
using BoardKings.GUI.Overlay;
using BoardKings.Logs;
using BoardKings.Utils.StrangeIOC;
using MideRel.Logs;

namespace BoardKings.VideoReward.Commands
{
    public abstract class BaseRewardVideoSequenceCommand : ParameterSendingCommand
    {
        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }
        [Inject]
        public IOverlayManager OverlayManager { get; private set; }

        protected IJellyLogger Logger { get; private set; }
        protected string _overlayToken;
        protected virtual bool AutoShowOverlay => true;

        protected override void PreRetain()
        {
            base.PreRetain();
            // The logger name includes the runtime type, so each subclass logs under its own name.
            Logger = BKLoggingService.GetLogger("RewardVideoSequence: " + GetType());

            if (AutoShowOverlay)
            {
                ShowOverlay();
            }
        }

        protected virtual void ShowOverlay()
        {
            // The token written here is what HideOverlay later passes back to hide this overlay.
            OverlayManager.Show(OverlayType.Invisible, out _overlayToken, OnOverlayClick, true);
        }

        protected virtual void OnOverlayClick()
        {
            // Override and add logic.
        }

        protected virtual void HideOverlay()
        {
            OverlayManager.Hide(_overlayToken);
            _overlayToken = null;
        }

        /// <summary>
        /// Hides the overlay only if it is still shown, since a subclass may already have called
        /// HideOverlay.
        /// </summary>
        protected override void PreRelease()
        {
            if (_overlayToken != null)
            {
                HideOverlay();
            }
        }

        protected override void PreFail()
        {
            if (_overlayToken != null)
            {
                HideOverlay();
            }
        }

        public abstract override void RetainedExecute();
    }
}
