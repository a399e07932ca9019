/*
 * Plain bag of public fields bundling move data with the path, steal and board models, handed to
 * MoveQueueAction.
 */
using BoardKings.Board;
using BoardKings.Path;
using BoardKings.Steal;

namespace BoardKings.Player
{
    public class TileMovementContext
    {
		public PlayerMoveData PlayerMoveData;
		public IPathTileStackManager PathTileStackManager;
		public IKingStealModel StealModel;
        public IBoardModel BoardModel;
    }
}
