/*
 * Contract for board layout transitions. PrepareTransition takes the next board data, tile
 * resources and dice throws, and PrepareOngoingTransition takes the board data alone; both accept
 * an optional player position that defaults to null. Each returns a promise, as does PlaySequence,
 * while the other members query transition state or request a dice throw.
 */
using BoardKings.Board.Data;
using BoardKings.Economy;
using RSG;

using strange.extensions.signal.impl;
using System.Collections.Generic;

namespace BoardKings.LayoutTransition
{
    public interface ITransitionManager
    {
        bool DoesPlayerHaveOngoingTransition(string playerId);
        TransitionPersistentData GetTransitionData();
        
        IPromise PrepareTransition(BoardData nextBoardData, List<BKResource> tileResources, List<byte> diceThrows, int? newPlayerTilePosition = null);
        IPromise PrepareOngoingTransition(BoardData nextBoardData, int? playerPosition = null);
        
        IPromise PlaySequence();
        bool RequestDiceThrow();
    }
}
