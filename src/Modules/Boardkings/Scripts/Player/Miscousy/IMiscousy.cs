/*
 * Controller with a SayMiscousy call taking a player view and a method that returns a signal
 * carrying a BasePlayerView.
 */
using BoardKings.Player.Base;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Miscousy
{
	public interface IMiscousyController
	{
		void SayMiscousy( BasePlayerView basePlayerView );

		Signal<BasePlayerView> ShowMiscousyBubble();
	}
}
