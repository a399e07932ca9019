using BoardKings.Board.Data;
using BoardKings.Economy;

namespace BoardKings.LayoutTransition
{
    public class TransitionPersistentData
    {
        public string PlayerId { get; set; }

        public string LayoutToTransitionTo { get; set; }

        public int CurrentPlayerTile { get; set; }

        public byte NextThrowNumber { get; set; }

        public BKResource StartingPlayerResources { get; set; }

        public BKResource CurrentPlayerResources { get; set; }

        public BoardData OldBoardData { get; set; }

        /// <summary>
        /// Empty if board is not transitioning for the target player, items may be null. 
        /// </summary>
        public BKResource[] TileResources { get; set; }

        /// <summary>
        /// Empty if board is not transitioning for the target player, items may be null.
        /// </summary>
        public byte[] DiceThrows { get; set; }

        public bool BoardSwitched { get; set; }
    }
}
