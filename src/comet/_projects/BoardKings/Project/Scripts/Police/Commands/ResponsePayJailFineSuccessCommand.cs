/*
 * Applies a successful jail fine payment in two stages. Execute records travel analytics and at
 * once shows the fine as a negative indicator over the player's current tile, then schedules
 * DelayedExecute after JAIL_FINE_INDICATOR_DELAY through the delayed dispatcher. Only then are the
 * server's resources and new position applied, the jail flag cleared and the unjail signal sent.
 * Because the indicator position is read in Execute, it appears on the tile the player occupied
 * before moving.
 */
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Board;
using BoardKings.Quests;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Police.Communication;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using strange.extensions.command.impl;

namespace BoardKings.Police.Commands
{
    public class ResponsePayJailFineSuccessCommand : Command
    {
        private const float JAIL_FINE_INDICATOR_SCALE = 2f;
        private const float JAIL_FINE_INDICATOR_DELAY = 1f;

        #region Injections

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; set; }

        [Inject]
        public IQuestModel QuestModel { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        
        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

        [Inject]
        public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }

        [Inject]
        public UnJailPlayerSignal UnJailPlayerSignal { get; set; }

        [Inject]
        public ShowBKResourceChangeIndicatorSignal ShowBKResourceChangeIndicatorSignal { get; set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public ServeResponsePayJailFine ParamServerResponsePayJailFine { get; set; }

        #endregion

        public override void Execute()
        {
            ReportToTravelAnalytics();
            
            UnityEngine.Vector3 indicatorWorldPosition = BoardModel.GetPathTile(PlayerModel.CurrentOnBoardIndex).GridCell.WorldPosition;
            var context = new BKResourceChangeIndicatorSignalContext
            {
                Resource = PlayerModel.JailFine * -1,
                WorldPosition = indicatorWorldPosition,
                Scale = JAIL_FINE_INDICATOR_SCALE
            };
            ShowBKResourceChangeIndicatorSignal.Dispatch(context);
                
            // The model changes below wait for the delay; until then the player still counts as
            // jailed.
            DelayedDispatcher.Dispatch(DelayedExecute, JAIL_FINE_INDICATOR_DELAY);
        }

        private void DelayedExecute()
        {
            // Resources come from the server rather than subtracting JailFine locally.
            PlayerModel.SetPlayerResources(ParamServerResponsePayJailFine.CurrentResources);
            // Position is set before PlayerHardMovedSignal so listeners read the new index.
            PlayerModel.CurrentOnBoardIndex = ParamServerResponsePayJailFine.NewPosition;
            PlayerHardMovedSignal.Dispatch();

            // When the server sends no quest list, a copy of the local quest upgrade data is used.
            var questList = ParamServerResponsePayJailFine.QuestList ?? QuestModel.CopyBuildingUpgradeData().ToList();

            // The flag is cleared before PlayerDataChangedSignal so listeners see the player as
            // free.
            PlayerModel.IsInJail = false;
            PlayerDataChangedSignal.Dispatch();

            UnJailPlayerSignal.Dispatch(ParamServerResponsePayJailFine.PlayerBoardData, questList);
        }

        private void ReportToTravelAnalytics()
        {
            // Outside travel nothing is recorded.
            if (!BKAnalyticsManager.IsInTravel)
            {
                return;
            }

            // Both statistics use the fine read from the model, not values from the server
            // response.
            BKAnalyticsManager.TravelStatistics.JailFinePaid = PlayerModel.JailFine;
            BKAnalyticsManager.SessionStatistics.AddUsedResources(PlayerModel.JailFine);
        }
    }
}
