/*
 * Signal carrying a StickerRewardEventContext; StickerBookSetupCommand dispatches it when pending
 * rewards are found.
 */
using BoardKings.GUI.StickerBook.Model;
using strange.extensions.signal.impl;

namespace BoardKings.StickerSystem
{
	public class StickerPacksRewardSignal : Signal<StickerRewardEventContext>
	{

	}
}
