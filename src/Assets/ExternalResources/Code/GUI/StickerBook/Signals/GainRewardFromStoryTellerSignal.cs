/*
 * Strange signal whose payload is a gained BKResource.
 */
using BoardKings.Economy;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.StickerBook.Signals
{
	public class GainRewardFromStoryTellerSignal : Signal<BKResource>
	{
	}
}
