using BoardKings.GUI.StickerBook;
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
			mediationBinder.Bind<StickerPackOnTileView>().To<StickerPackOnTileMediator>();
			mediationBinder.Bind<StickerBookBadgeView>().To<StickerBookBadgeMediator>();
			mediationBinder.Bind<StickerSetCompletionView>().To<StickerSetCompletionMediator>();
			mediationBinder.Bind<StickerRewardUIView>().To<StickerRewardUIMediator>();
		}
	}
}
