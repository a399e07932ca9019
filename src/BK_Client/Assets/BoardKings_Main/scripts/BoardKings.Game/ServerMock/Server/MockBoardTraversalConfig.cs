/*
 * Bundles the inputs of one mock board move: the board, the starting tile index (advanced in place
 * during traversal), the step count, the bonus settings and the flags.
 */
using BoardKings.Board.Data;
using BoardKings.LoginSettings;

#pragma warning disable 1591

namespace BoardKings.Game.ServerMock.Server
{
    public class MockBoardTraversalConfig
    {
        public BoardData BoardData;
        public byte CurrentOnBoardIndex;
        public int TraversedTiles;
        public LoginSettingsData LoginSettings;
        public bool IsDouble;
        public bool WithProgression;
        public bool DoGain = true;
    }
}
