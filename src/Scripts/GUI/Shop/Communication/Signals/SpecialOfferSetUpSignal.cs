/*
 * Signal carrying a prepared special offer wrapper from the startup command to listeners such as
 * the shop navigation mediator.
 */
using BoardKings.Shop;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Shop.Communication.Signals
{
	public class SpecialOfferSetUpSignal : Signal<SpecialOfferWrapper>
	{
	}
}
