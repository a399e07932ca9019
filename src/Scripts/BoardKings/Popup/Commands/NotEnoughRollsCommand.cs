/*
 * Runs when the player is out of rolls. With no rolls one-click offer it ends at once by
 * dispatching the end signal. With an offer it asks the engage button for release, shows the
 * one-click buy popup and, once that closes, runs a follow-up chain. That chain may change the
 * multiplier, or show an invite, Twitter share or Facebook connect popup. The end signal is
 * dispatched through Finally, so it waits for the chain to settle, resolved or rejected.
 */
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Economy;
using BoardKings.External.Facebook;
using BoardKings.Game.Session;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Multipliers;
using BoardKings.Multipliers.Signals;
using BoardKings.Progression;
using BoardKings.Services;
using BoardKings.Shop;
using BoardKings.Tutorial;
using BoardKings.Twitter;
using BoardKings.Twitter.Popup;
using BoardKings.EngageButton;
using RSG;
using strange.extensions.command.impl;

namespace BoardKings.GUI.Popup.Commands
{
    public class NotEnoughRollsCommand : Command
    {
        [Inject]
        public ITutorialModel TutorialModel { get; private set; }

        [Inject]
        public ITwitterShareFlowManager TwitterShareFlowManager { get; set; }

        [Inject]
        public IBKAnalyticsManager BkAnalyticsManager { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; set; }

        [Inject]
        public EndOutOfRollsSignal EndOutOfRollsSignal { get; set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public IShopModel ShopModel { get; set; }

        [Inject]
        public ISessionModel SessionModel { get; private set; }

        [Inject]
        public IMultiplierService MultiplierService { get; private set; }

        [Inject]
        public IProgressionService ProgressionService { get; private set; }

        [Inject]
        public ChangeMultiplierPanelVisibilitySignal ChangeMultiplierPanelVisibilitySignal { get; private set; }

        [Inject]
        public IBKFacebookService BkFacebookService { get; private set; }

        [Inject]
        public IEngageButtonService IEngageButtonService { get; private set; }


        public override void Execute()
        {              
            var oneClickBuyBundle = ShopModel.OneClickBuyRollsOffer;
            if (oneClickBuyBundle == null)
            {
                OutOfRollsEnded();
                return;
            }

            // The engage button release request is dispatched before the buy popup is shown.
            IEngageButtonService.EngageButtonRequestReleaseSignal.Dispatch();
            StartOutOfRollsBuyWithIAPFlow(oneClickBuyBundle);
        }

        private void StartOutOfRollsBuyWithIAPFlow(ItemsBundle bundle)
        {
            // Then chains the returned follow-up promise, so Finally only runs after the follow-up
            // popups close as well.
            ShowPopupWithBundle(PopupType.OneClickBuy, bundle)
                .Then(ShowPostOutOfRollsFlow)
                .Finally(OutOfRollsEnded);
        }

        private IPromise ShowPostOutOfRollsFlow(bool wasPurchased)
        {
            // The multiplier strategy is evaluated first, so it may change the multiplier even
            // when the player just purchased or still has energy. Any of the three conditions ends
            // the flow with no more popups.
            if (ApplyMultiplierOutOfRollsStrategy() || ResourcesModel.RealEnergy > 0 || wasPurchased)
            {
                return Promise.Resolved ();
            }

            // A player counts as unconverted only with the tutorial flag set and no Facebook
            // login; everyone else gets the invite popup.
            bool isUnconvertedTutorialPlayer = TutorialModel.IsUnconvertedTutorialPlayer && !BkFacebookService.IsLoggedIn;
            if (!isUnconvertedTutorialPlayer)
            {
                return ShowInviteFriendPopup ();
            }
           
            // When the Twitter popup is shown, the first-out-of-rolls analytics event and the
            // clearing of the unconverted state below are skipped, so the state stays set for a
            // later out-of-rolls.
            bool shouldShowTwitterPopup = TwitterShareFlowManager.ShouldShowPopupOnEvent (TwitterPopupModeType.OnOutOfRolls);
            if (shouldShowTwitterPopup)
            {
                return ShowTwitterSharePopupFlow ();
            }
           
            // The event is sent and the unconverted state cleared before Facebook connect is
            // shown, so this branch is reached once per unconverted state.
            ReportFirstTimeOutOfRolls ();
            TutorialModel.ClearUnconvertedTutorialState ();
            return ShowFacebookConnectPopup ();
        }

        private void ReportFirstTimeOutOfRolls()
        {
            var analyticsEvent = new BKAnalyticsFirstOutOfRolls ();
            BkAnalyticsManager.SendAnonymousEvent (analyticsEvent);
        }

        private IPromise ShowTwitterSharePopupFlow()
        {
            // Resolves after the Facebook connect popup closes when Twitter was dismissed, and
            // right away for any other close type.
            var promise = new Promise ();
            TwitterShareFlowManager
                .DisplayPopup ()
                .Then (closeType =>
                {
                    if (closeType == TwitterPopupCloseType.Dismiss)
                    {
                        ShowFacebookConnectPopup ().Then (() => promise.Resolve ());
                    }
                    else
                    {
                        promise.Resolve ();
                    }
                });

            return promise;
        }

        private IPromise ShowFacebookConnectPopup()
        {
            return ShowPopup (PopupType.FacebookConnect);
        }

        private IPromise ShowInviteFriendPopup()
        {
            return ShowPopup (PopupType.InviteABuddy);
        }

        /// <summary>
        /// Rolls one-click buy popup at regular priority; the returned promise yields whether a
        /// purchase was made.
        /// </summary>
        private IPromise<bool> ShowPopupWithBundle(PopupType type, ItemsBundle bundle)
        {
            var oneClickBuyPopupContext = new OneClickBuyPopupContext(bundle, OneClickBuyType.Rolls);
            ShowPopupSignal.Dispatch(new ShowPopupData(type, oneClickBuyPopupContext, PopupPriorityType.Regular));
            return oneClickBuyPopupContext.ClosedPromise;
        }

        /// <summary>
        /// Shows a critical popup and returns a new RSG promise that resolves when the popup
        /// context's closed promise does.
        /// </summary>
        private IPromise ShowPopup(PopupType popupType)
        {
            var context = new ClosePopupContext ();
            ShowPopupSignal.Dispatch (new ShowPopupData (popupType, context, PopupPriorityType.Critical));
            var closedPromise = new Promise ();
            context.ClosedPromise.Then (closedPromise.Resolve);
            return closedPromise;
        }

        private void OutOfRollsEnded()
        {
            EndOutOfRollsSignal.Dispatch ();
        }

        private bool ApplyMultiplierOutOfRollsStrategy()
        {
            // Returns false without multipliers or with no energy left. The caller already treats
            // positive energy as done, so this result never changes its branch; only the side
            // effects below matter.
            if (!MultiplierService.MultipliersAvailable || ResourcesModel.RealEnergy <= 0)
            {
                return false;
            }

            // The setting with the smallest multiplier value is the lowest one; with no settings
            // it is null and the guard below is skipped.
            var lowestKnownMultiplier = MultiplierService.MultiplierSettings.OrderBy (setting => setting.Multiplier).FirstOrDefault ();
            if (lowestKnownMultiplier != null && MultiplierService.CurrentMultiplierId == lowestKnownMultiplier.MultiplierId)
            {
                // there is nowhere to go from the current multiplier
                return false;
            }
            
            switch (MultiplierService.OutOfRollsStrategy)
            {
                case MultiplierOutOfRollsStrategy.ChangeToX1:
                {
                    if (lowestKnownMultiplier != null)
                    {
                        MultiplierService.SetCurrentMultiplier (lowestKnownMultiplier.MultiplierId);
                        SendMultiplierChangedAnalytics (lowestKnownMultiplier.Multiplier);
                        return true;
                    }

                    break;
                }

                case MultiplierOutOfRollsStrategy.ChangeToHighestAvailable:
                {
                    // Picks the largest multiplier that is no more than current energy and whose
                    // unlock level is reached. Example: settings 1, 2, 5, 10, energy 4, all
                    // unlocked gives 2.
                    var bestMatchMultiplierSetting = MultiplierService.MultiplierSettings.OrderByDescending (setting => setting.Multiplier).FirstOrDefault (setting => setting.Multiplier <= ResourcesModel.RealEnergy && !(setting.UnlockLevel > ProgressionService.ProgressionLevel));
                    if (bestMatchMultiplierSetting != null)
                    {
                        MultiplierService.SetCurrentMultiplier (bestMatchMultiplierSetting.MultiplierId);
                        SendMultiplierChangedAnalytics (bestMatchMultiplierSetting.Multiplier);
                        return true;
                    }

                    break;
                }

                case MultiplierOutOfRollsStrategy.OpenMultiplierPanel:
                    // Opening the panel counts as handled, though the multiplier itself is not
                    // changed here.
                    ChangeMultiplierPanelVisibilitySignal.Dispatch (true);
                    return true;

                case MultiplierOutOfRollsStrategy.DontChange:
                    // nothing to do here
                    break;
            }

            return false;
        }

        private void SendMultiplierChangedAnalytics(int multiplier)
        {
            // Marked automatic, since the change came from the out-of-rolls strategy and not from
            // the player.
            var analyticsEvent = new BKAnalyticsMultiplierChangedEvent (multiplier, isAutomatic: true);
            BkAnalyticsManager.SendSessionEvent(analyticsEvent, isRaw: false);
        }
    }
}
