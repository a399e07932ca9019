/*
 * Chooses which popup to show when the player runs out of rolls. Players outside the tutorial case
 * get the out-of-rolls popup. An unconverted tutorial player, when the tutorial feature is on, has
 * that state cleared and is then shown either the Twitter share flow or the Facebook connect
 * popup. Dismissing the Twitter flow also leads to the Facebook connect popup. Popups shown
 * through ShowPopup dispatch EndOutOfRollsSignal once their close promise finishes.
 */
using BoardKings.GUI.Popup.Signals;
using BoardKings.Tutorial;
using BoardKings.Twitter;
using BoardKings.Twitter.Popup;
using strange.extensions.command.impl;

namespace BoardKings.GUI.Popup.Commands
{
    /// <summary>
    /// Command that's called when we hit the out of rolls failure mode.
    /// </summary>
    public class OutOfRollsCommand : Command
    {
        [Inject]
        public Game.FeatureFlags.IFeatureFlagsModel FeatureFlagsModel { get; private set; }

        [Inject]
        public ITutorialModel TutorialModel { get; private set; }

        [Inject]
        public ITwitterShareFlowManager TwitterShareFlowManager { get; set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; set; }

        [Inject]
        public EndOutOfRollsSignal EndOutOfRollsSignal { get; set; }

        public override void Execute()
        {
            // Both conditions must hold; with the tutorial feature off, even an unconverted
            // tutorial player gets the regular out-of-rolls popup.
            bool isTutorialPlayer = FeatureFlagsModel.TutorialFeature && TutorialModel.IsUnconvertedTutorialPlayer;

            if (isTutorialPlayer == false)
            {
                ShowOutOfRollsPopup();
                return;
            }

            TutorialModel.ClearUnconvertedTutorialState();

            bool shouldShowPopup = TwitterShareFlowManager.ShouldShowPopupOnEvent(TwitterPopupModeType.OnOutOfRolls);
            if (shouldShowPopup)
            {
                ShowTwitterSharePopupFlow();
            }
            else
            {
                ShowFacebookConnectPopup();
            }
        }

        private void ShowTwitterSharePopupFlow()
        {
            TwitterShareFlowManager.DisplayPopup().Then((TwitterPopupCloseType closeType) =>
            {
                // Only a Dismiss close moves on to the Facebook connect popup.
                if (closeType == TwitterPopupCloseType.Dismiss)
                {
                    ShowFacebookConnectPopup();
                }
            });
        }

        private void ShowFacebookConnectPopup()
        {
            ShowPopup(PopupType.FacebookConnect);
        }

        private void ShowOutOfRollsPopup()
        {
            ShowPopup(PopupType.OutOfRolls);
        }

        private void ShowPopup(PopupType popupType)
        {
            ClosePopupContext closePopupContext = new ClosePopupContext();
            // Finally is attached before the dispatch, so EndOutOfRollsSignal follows whichever
            // way the closed promise settles.
            closePopupContext.ClosedPromise.Finally(OutOfRollsEnded);

            ShowPopupSignal.Dispatch(new ShowPopupData(popupType, closePopupContext, PopupPriorityType.Critical));
        }

        private void OutOfRollsEnded()
        {
            EndOutOfRollsSignal.Dispatch();
        }
    }
}
