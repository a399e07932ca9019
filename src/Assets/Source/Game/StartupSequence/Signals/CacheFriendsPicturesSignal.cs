/*
 * Parameterless signal, so its listeners take no arguments.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Game.StartupSequence.Signals
{
	public class CacheFriendsPicturesSignal : Signal{
		public CacheFriendsPicturesSignal():
			base() {
		}
	}
}
