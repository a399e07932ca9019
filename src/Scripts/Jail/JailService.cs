/*
 * Handles the two ways a player leaves jail: paying the fine to stay on the current tile, or going
 * home. Each path asks the game server through RequestChooseJailAction. On the reply it updates
 * resources and the player model, reports analytics, and dispatches signals to board and quest
 * listeners. GoHome waits a fixed delay after the reply before it applies the new position, quests
 * and quest items. Analytics are sent only while the analytics manager reports that a travel is in
 * progress.
 */
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Game.Communication;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Layouts;
using BoardKings.MissonQuest;
using BoardKings.Economy;
using BoardKings.Quests;
using BoardKings.ResourcesIndication;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Game.Session;
using Police.Communication;
using RSG;
using UnityEngine;
using BoardKings.Police;
using System.Linq;
using System.Collections.Generic;
using MideRel.Logs;

namespace BoardKings.Jail
{
    public class JailService : IJailService
    {
        /// <summary>
        /// Scale of the indicator that shows the paid fine on the player's tile.
        /// </summary>
        private const float JAIL_FINE_INDICATOR_SCALE = 2f;
        /// <summary>
        /// Seconds GoHome waits after the server reply before applying the new state.
        /// </summary>
        private const float JAIL_FINE_INDICATOR_DELAY = 1f;

        #region Injected properties

        [Inject]
        public IQuestModel QuestModel { get; private set; }
        
        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public UnJailPlayerToHomeSignal UnJailPlayerToHomeSignal { get; private set; }
        
        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }
        
        [Inject]
        public ISessionModel SessionModel { get; private set; }

        [Inject]
        public ILayoutQuestServiceUpdater LayoutQuestServiceUpdater { get; private set; }

        [Inject]
        public IPlatformersService PlatformersService { get; private set; }

        [Inject]
        public StartNotEnoughGemsSignal StartNotEnoughGemsSignal { get; private set; }

        [Inject]
        public UnJailPlayerAndStaySignal UnJailPlayerAndStaySignal { get; private set; }

        [Inject]
        public ChooseJailActionResponseReceivedSignal ChooseJailActionResponseReceivedSignal { get; private set; }

        #endregion

        public IPromise PayFine()
        {
            // The affordability check is local; the server is contacted only when the player holds
            // at least the fine.
            if (ResourcesModel.CanPlayerAffordResource(PlayerModel.JailFine))
            {
                return GameServerMediatorService.RequestChooseJailAction(JailActionType.Continue).Then(response =>
                {
                    var worldPosition = BoardModel.GetPathTile(PlayerModel.CurrentOnBoardIndex).Position;

                    var context = new ResourceIndicationContext()
                    {
                        WorldPosition = worldPosition,
                        AnimateToUI = false,
                        Scale = JAIL_FINE_INDICATOR_SCALE
                    };

                    // The fine is negated so the indicator shows a deduction; it stays at the tile
                    // because AnimateToUI is false.
                    ResourcesIndicationService.IndicateResources(PlayerModel.JailFine * -1, context);
                    // Resources are taken from the server reply rather than subtracted locally.
                    ResourcesModel.SetPlayerResources(response.CurrentResources);

                    ReportJailAnalytics(true);

                    PlayerModel.IsInJail = false;
                    PlayerDataChangedSignal.Dispatch();

                    UnJailPlayerAndStaySignal.Dispatch();

                    ChooseJailActionResponseReceivedSignal.Dispatch(JailActionType.Continue, response);

                    return Promise.Resolved();
                });
            }
            else
            {
                // If the player cannot pay, the not-enough-gems flow starts and the returned
                // promise resolves at once with no server call.
                StartNotEnoughGemsSignal.Dispatch(BottomPanelViewType.None, true);
                return Promise.Resolved();
            }
        }

        public IPromise GoHome()
        {
            return GameServerMediatorService.RequestChooseJailAction(JailActionType.GoHome).Then(response =>
            {
                // Analytics run before the next step replaces CurrentOnBoardIndex, so the event
                // records the jail tile.
                ReportJailAnalytics(false);
                PlayerModel.IsInJail = false;
                // Passes the same response to the next step after JAIL_FINE_INDICATOR_DELAY
                // seconds.
                return DelayedDispatcher.DelayedPromise(JAIL_FINE_INDICATOR_DELAY, response);
            }).Then(response =>
            {
                ResourcesModel.SetPlayerResources(response.CurrentResources);
                // A missing position falls back to tile 0.
                PlayerModel.CurrentOnBoardIndex = response.NewPosition ?? default(byte);

                // When the server sends no quest list, a copy of the current quest model data is
                // passed on instead.
                List<BuildingUpgradeData> quests = response.QuestList ?? QuestModel.CopyBuildingUpgradeData().ToList();

                PlayerModel.IsInJail = false;
                PlayerDataChangedSignal.Dispatch();

                LayoutQuestServiceUpdater.SetQuestItems(response.LocalQuestItemTiles, true);
                PlatformersService.SetQuestItems(response.MissionEnergyItems, true);

                UnJailPlayerToHomeSignal.Dispatch(response.PlayerBoardData, quests);
                
                ChooseJailActionResponseReceivedSignal.Dispatch(JailActionType.GoHome, response);
                
                return Promise.Resolved();
            }).Catch(exception =>
            {
                // Failures from the request or from either step are logged at exception level.
                BKLoggingService.Log(string.Format("Jail go home faild with exception:{0}", exception), LogLevelType.Exception);
            });
        }

        private void ReportJailAnalytics(bool finePayed)
        {
            // Nothing is reported outside a travel.
            if (!BKAnalyticsManager.IsInTravel)
            {
                return;
            }
            
            // Tiles with no cop type count as a regular cop.
            CopType copType = BoardModel.PathTiles[PlayerModel.CurrentOnBoardIndex].PathTile.CopType ?? CopType.RegularCop;

            var analyticsEvent = new BKAnalyticsEventJailed(SessionModel.TravelNumber, PlayerModel.CurrentOnBoardIndex,
                finePayed, PlayerModel.JailFine.PremiumCurrency, copType);

            BKAnalyticsManager.SendSessionEvent(analyticsEvent, false);

            if (finePayed)
            {
                // An extra gems-usage event is sent only when the fine was paid.
                var gemsPurchaseEvent = new BKAnalyticsEventUseGemsGetOutOfJail();
                BKAnalyticsManager.SendAnonymousEvent(gemsPurchaseEvent);
            }

            ReportToTravelAnalytics(finePayed);
        }

        private void ReportToTravelAnalytics(bool finePayed)
        {
            // The fine is added to gems paid in jail only on the paid path; the jailed count rises
            // on both paths.
            BKAnalyticsManager.TravelStatistics.GemsPaidInJail += finePayed ? PlayerModel.JailFine : BKResource.Zero;
            BKAnalyticsManager.TravelStatistics.IncrementJailedAmount();
            BKAnalyticsManager.SessionStatistics.AddUsedResources(PlayerModel.JailFine);
        }
    }
}
