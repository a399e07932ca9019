/*
 * Dice displayer that moves the dice to a new anchor, sets them from a layout asset, and hides all
 * of them.
 */
using BoardKings.Board;
using BoardKings.Game.DisplayManager;
using RSG;
using UnityEngine;

namespace BoardKings.Dice
{
    public interface IDiceDisplayer : IDisplayer
	{
		void ReanchorDice(Vector3 newAnchor);
		void SetDiceByLayout(SO_LayoutConnections layout);
		void HideAllDice();
	}
}
