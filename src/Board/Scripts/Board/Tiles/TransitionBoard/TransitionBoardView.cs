/*
 * Board view that records its initialized state and dispatches a signal when that happens. It
 * keeps newly created boards hidden and moves itself to a given world position.
 */
using BoardKings.Utils;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Board
{
	public class TransitionBoardView : BasicBoardView
	{
		public readonly Signal BoardInitializedSignal = new Signal();

		public bool IsInitialized { get; private set; }

		public void NotifyInitialized()
		{
			IsInitialized = true;

			BoardInitializedSignal.Dispatch();
		}

		public override void CreateBoard(SO_LayoutConnections layoutConfig)
		{
			base.CreateBoard(layoutConfig);

			// Hides the board straight after the base class builds it, so the board is not visible
			// on creation.
			ShowHideBoard(false);
		}

		public void RepositionBoard(Vector3 position)
		{
			transform.position = position;
		}
	}
}
