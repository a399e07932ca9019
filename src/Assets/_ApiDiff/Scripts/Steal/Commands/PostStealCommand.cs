/*
 * Finishes a steal after the server has answered. It credits the gained resources, shows them at
 * the marker of the player's current path tile, and updates the king and the rolls needed to
 * unlock the king from the response. It then signals the end of the steal flow and reports a
 * steal-end analytics event. Everything comes from the response stored in the shared StealContext,
 * so the selection request must have succeeded first.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.GUI.Leaderboard;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Steal.Signals;
using strange.extensions.command.impl;
using BoardKings.Steal.Context;

namespace BoardKings.Steal.Commands
{
    public class PostStealCommand : Command
    {
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public IKingStealModel KingStealModel { get; private set; }
        [Inject] public ILeaderboardModel LeaderboardModel { get; private set; }
        [Inject] public ShowBKResourceChangeIndicatorSignal ShowBkResourceChangeIndicatorSignal { get; private set; }
        [Inject] public StealFlowEndedSignal StealFlowEndedSignal { get; private set; }
        [Inject] public StealContext StealContext { get; private set; }

        public override void Execute()
        {
            var stealResponse = StealContext.ServerResponseSteal;

            PlayerModel.ModifyResources(stealResponse.GainedResources);

            var tileData = BoardModel.GetPathTile(PlayerModel.CurrentOnBoardIndex);
            var showParameters = new BKResourceChangeIndicatorSignalContext
            {
                Resource = stealResponse.GainedResources,
                WorldPosition = tileData.MarkerPosition
            };

            ShowBkResourceChangeIndicatorSignal.Dispatch(showParameters);

            KingStealModel.UpdateKing(stealResponse.CarrotKingPlayer);
            KingStealModel.UpdateRollsToUnlock(stealResponse.RollsToUnlockKing);

            StealFlowEndedSignal.Dispatch();

            ReportAnalyticsStealEnd();
        }

        private void ReportAnalyticsStealEnd()
        {
            var choosenIndex = StealContext.SelectedIndex;
            var isKingRobbed = false;

            if (StealContext.ServerResponseSteal.KingPlayerIndex.HasValue) {
                // True only when the server reports a king index equal to the chosen one. With
                // king 2 and choice 2 it is true; with no king index it stays false.
                isKingRobbed = StealContext.ServerResponseSteal.KingPlayerIndex.Value == choosenIndex;
            }

            // The chosen index must fall within the victims array; it is the same index the
            // selection request sent to the server.
            var player = StealContext.ServerResponseSteal.VictimsPlayers[choosenIndex];
            var resource = StealContext.ServerResponseSteal.GainedResources;
            var travelType =  LeaderboardModel.IsFriend(player) ? TravelType.Friend : TravelType.Random;

            var analyticsData = new BKAnalyticsEventStealEnd(StealContext.StealId, choosenIndex, isKingRobbed, resource, player, travelType);
            BKAnalyticsManager.SendSessionEvent(analyticsData);

            // The count is only incremented inside a session. PreStealCommand reads it as the next
            // steal's ID, so within one session the first steal gets 0 and the second gets 1.
            if (BKAnalyticsManager.IsInSession) {
                BKAnalyticsManager.SessionStatistics.IncrementStealCount();
            }
        }
    }
}
