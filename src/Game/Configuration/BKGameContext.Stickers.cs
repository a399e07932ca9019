/*
 * Binds the sticker collection's parts. The duplicates model and the sticker response handler are
 * singletons, two signals are shared between the classes that send and hear them, and each sticker
 * view gets a mediator: duplicates, trade confirmation, pack on a tile, badge, set completion and
 * reward.
 */
using BoardKings.GUI.StickerBook;
using BoardKings.GUI.StickerBook.Duplicates;
using BoardKings.GUI.StickerBook.Signals;
using BoardKings.StickerSystem;
using BoardKings.Stickerbook.UI;
using StickerSystem.Services;

namespace BoardKings.Game.Configuration
{
	// The stickers' packs, duplicates and completions.
	public partial class BKGameContext
	{
		partial void BindStickers()
		{
			injectionBinder.Bind<IStickerBookDuplicatesModel>().To<StickerBookDuplicatesModel>().ToSingleton();
			injectionBinder.Bind<IStickerResponseHandler>().To<StickerResponseHandler>().ToSingleton();
			// ToSingleton gives every class that injects this lock signal the same instance, so a
			// dispatch from one class reaches listeners added by any other.
			injectionBinder.Bind<StickerBookInteractivityLockSignal>().ToSingleton();
			injectionBinder.Bind<StickerBookStickersTradeResultSignal>().ToSingleton();
			mediationBinder.Bind<StickerDuplicatesView>().To<StickerDuplicatesMediator>();
			mediationBinder.Bind<PopupConfirmTradeView>().To<PopupConfirmTradeMediator>();
			mediationBinder.Bind<StickerPackOnTileView>().To<StickerPackOnTileMediator>();
			mediationBinder.Bind<StickerBookBadgeView>().To<StickerBookBadgeMediator>();
			mediationBinder.Bind<StickerSetCompletionView>().To<StickerSetCompletionMediator>();
			mediationBinder.Bind<StickerRewardUIView>().To<StickerRewardUIMediator>();
		}
	}
}
