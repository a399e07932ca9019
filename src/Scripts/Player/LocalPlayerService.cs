/*
 * Holds the local player's movement and jump signals. Each is created once and exposed through a
 * getter, so every dispatcher and listener shares the same instance. The jump-to-tile and from-to
 * jumps carry a System.Action alongside their data; the plain jump-to-position signal and the
 * start and complete signals do not.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Player
{
	public class LocalPlayerService : ILocalPlayerService
	{
		private readonly Signal<byte, System.Action> _jumpToPathTile = new Signal<byte, System.Action>();
		private readonly Signal<PlayerJumpFromPositionToPositionData, System.Action> _jumpFromToWorldPositionSignal = new Signal<PlayerJumpFromPositionToPositionData, System.Action>();
		private readonly Signal<PlayerJumpToPositionData> _jumpToWorldPositionSignal = new Signal<PlayerJumpToPositionData>();
		private readonly Signal _playerMovementStartSignal = new Signal();
		private readonly Signal _playerMovementCompleteSignal = new Signal();

		public Signal<PlayerJumpToPositionData> JumpToWorldPositionSignal
		{
			get { return _jumpToWorldPositionSignal; }
		}

		public Signal<PlayerJumpFromPositionToPositionData, System.Action> JumpFromToWorldPositionSignal
		{
			get { return _jumpFromToWorldPositionSignal; }
		}
		
		public Signal<byte, System.Action> JumpToPathTile
		{
			get { return _jumpToPathTile; }
		}

		public Signal PlayerMovementCompleteSignal
		{
			get { return _playerMovementCompleteSignal; }
		}

		public Signal PlayerMovementStartSignal
		{
			get { return _playerMovementStartSignal; }
		}
	}
}
