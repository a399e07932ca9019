/*
 * Helps tutorial commands script a visitor's moves around the board. It keeps the visitor's tile
 * index and turns each step count into a remote player move message. Subclasses supply the visitor
 * and its public id.
 */
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.Tutorial.Server.Realtime;
using strange.extensions.command.impl;
using BoardKings.Dice.Signals;
using BoardKings.Dice.Communication;
using BoardKings.Player.Signals;
using MideRel.Extensions;
using BoardKings.Police.Signals;

namespace BoardKings.Tutorial.Commands
{
    public abstract class BaseVisitorTutorialCommand : BaseWaitForBuildingQuestCommand
    {
        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ITutorialEventProvider TutorialEventProvider { get; private set; }
        
        /// <summary>
        /// Tile index on the board path. ResetVisitorPosition must set it before moves are
        /// generated.
        /// </summary>
        protected byte _currentVisitorPosition;

        protected void ResetVisitorPosition(byte startTile)
        {
            _currentVisitorPosition = startTile;
        }

        protected abstract Player.BasePlayer GetVisitor();
        protected abstract string GetVisitorPublicId();

        protected RemotePlayerMoveMessage GeneratePlayerMove(RealTimeLandingActionType actionType, byte steps)
        {
            var start = _currentVisitorPosition;
            // The position wraps around the path. For example, on a 20-tile path, tile 18 plus 5
            // steps gives tile 3. The message still reports the start tile from before the move.
            _currentVisitorPosition = (byte)((_currentVisitorPosition  + steps) %  BoardModel.PathTileCount);

            var remotePlayerMoveMessage = new RemotePlayerMoveMessage
            {
                ActionType = actionType,
                StartTile = start,
                StepCount = steps,
                Player = GetVisitor(),
                SenderPublicPlayerId = GetVisitorPublicId(),
                TargetPublicBoardId = BoardModel.PublicBoardId
            };
            return remotePlayerMoveMessage;
        }
    }
}
