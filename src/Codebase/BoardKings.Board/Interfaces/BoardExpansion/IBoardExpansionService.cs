/*
 * Expands the board to new board data and returns a promise; the player's new position may be
 * null.
 */
using BoardKings.Board.Data;
using RSG;
using System;

namespace BoardKings.Board
{
	public interface IBoardExpansionService
	{
		IPromise ExpandBoard(BoardData newBoardData, Nullable<int> playerNewPosition);
	}
}
