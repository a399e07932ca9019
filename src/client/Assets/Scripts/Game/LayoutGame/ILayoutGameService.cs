/*
 * Contract for the layout mini-game service, on top of the ILayoutGameCommunicator members:
 * Initialize takes game data and an exported asset, StartLayoutGameOperation begins an operation,
 * and the properties expose the pending operation and game state.
 */
using MiniGames;

namespace BoardKings.LayoutGame
{
    public interface ILayoutGameService : ILayoutGameCommunicator
    {
        LayoutGameOperation PendingOperation { get; }
        bool IsInMiddleOfGame { get; }
        void Initialize(LayoutGameData data, MiniGameExportData layoutGameAsset);
        void StartLayoutGameOperation(LayoutGameOperation operation, int numberOfCompletedGames);
   
        bool IsActive { get; }
    }
}
