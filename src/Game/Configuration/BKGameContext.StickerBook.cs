/*
 * Registers the sticker book's model and service as singletons, the commands for sticker-pack and
 * storyteller rewards, the albums' view request, and the mediators of the album and storyteller
 * views. The startup's StickerBookSetup and StorytellerSetup commands run later, after these
 * bindings exist.
 */
using BoardKings.FeatureBunnies;
using BoardKings.GUI;
using BoardKings.GUI.StickerBook;
using BoardKings.GUI.StickerBook.Signals;
using BoardKings.Police.Signals;
using BoardKings.Stickerbook.Commands;
using BoardKings.Stickerbook.Signals;
using BoardKings.Quests;
using BoardKings.Services;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;

namespace BoardKings.Game.Configuration
{
	// The sticker book and the storyteller.
	public partial class BKGameContext
	{
		partial void BindStickerBook()
		{
			injectionBinder.Bind<IStickerBookModel>().To<StickerBookModel>().ToSingleton();
			// One binding with two keys: IStickerBookService and IStickerBookUpdater both resolve
			// to the same StickerBookService instance, not to two separate ones.
			injectionBinder.Bind<IStickerBookService>().Bind<IStickerBookUpdater>().To<StickerBookService>().ToSingleton();
			commandBinder.Bind<StickerPacksRewardSignal>().To<StickerPacksRewardCommand>();
			injectionBinder.Bind<IBKLocatorService>().To<BKLocatorService>().ToSingleton();
			commandBinder.Bind<GainRewardFromStoryTellerSignal>().To<GainRewardFromStoryTellerCommand>();
			// the storyteller's bubble opens the albums' screen (the selection, or the active album: the sticker panels' loaders)
			commandBinder.Bind<StickerAlbumsViewRequestSignal>().To<StickerAlbumsViewCommand>();
			injectionBinder.Bind<DispatchMultiplePoliceToTilesSignal>().ToSingleton();
			// A mediator of the paired type is created for each instance of these views as it
			// registers with the context.
			mediationBinder.Bind<StickerAlbumSelectionView>().To<StickerAlbumSelectionMediator>();
			mediationBinder.Bind<StickerAlbumUIView>().To<StickerAlbumUIMediator>();
			mediationBinder.Bind<StorytellerBunnyQuestView>().To<StorytellerBunnyQuestMediator>();
			mediationBinder.Bind<StorytellerBunnyView>().To<StorytellerBunnyMediator>();
			mediationBinder.Bind<PopupStickerAlbumExpiredView>().To<PopupStickerAlbumExpiredMediator>();
			mediationBinder.Bind<StickerAlbumCompletionView>().To<StickerAlbumCompletionMediator>();
		}
	}
}
