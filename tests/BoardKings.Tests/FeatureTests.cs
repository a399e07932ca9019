/*
 * Checks the sticker book model's search for claimable rewards. The constructor binds the
 * configuration manager, logging service and sticker book model the way the game context does.
 * Book initializes that model with one album built from the given sets. The test then passes in an
 * empty reward context and reads back which sets and albums the search put in it.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Logs;
using BoardKings.StickerSystem;
using MideRel.Configuration.Concrete;
using MideRel.Configuration.Data;
using MideRel.Configuration.Interfaces;
using strange.extensions.injector.impl;
using Xunit;

namespace BoardKings.Tests
{
	// The sticker book's models, made and injected as the game context binds them.
	public class FeatureTests
	{
		private readonly InjectionBinder _binder = new InjectionBinder();

		public FeatureTests()
		{
			// as BKCommonContext binds them
			var configurationSettings = ConfigurationSettings.Instance.Data;
			configurationSettings.RefreshConfigurations();
			_binder.Bind<IConfigurationManager>().ToValue(new ConfigurationManager(configurationSettings));
			_binder.Bind<IBKLoggingService>().To<BKLoggingService>().ToSingleton();
			// As a singleton, every GetInstance call on this binder returns the same model. xUnit
			// makes a new class instance, and so a new binder, for each test.
			_binder.Bind<IStickerBookModel>().To<StickerBookModel>().ToSingleton();
		}

		private static StickerDefinition Sticker(string id, StickerRarityType rarity, int owned)
		{
			return new StickerDefinition { StickerId = id, Rarity = rarity, AmountOwned = owned };
		}

		private IStickerBookModel Book(params StickerSetDefinition[] sets)
		{
			// Calling Book twice in one test would initialize this same shared model again.
			var model = _binder.GetInstance<IStickerBookModel>();
			model.Initialize(new StickerBookDefinition
			{
				Albums = new List<StickerAlbumDefinition>
				{
					new StickerAlbumDefinition { AlbumId = "album", PrizeState = StickerPrizeStateType.Unqualified, Sets = new List<StickerSetDefinition>(sets) }
				}
			});
			return model;
		}

		// Only completed sets whose prize is pending (and has resources) wait to be claimed.
		[Fact]
		public void CompletedSetsWithAPendingPrizeWaitToBeClaimed()
		{
			// Only "done" is both Pending and owns a sticker. "claimed" is already claimed, and
			// "open" is Unspecified with no stickers.
			var model = Book(
				new StickerSetDefinition { SetId = "done", PrizeState = StickerPrizeStateType.Pending, SetPrizeResources = new BKResource { PremiumCurrency = 5 }, Stickers = new List<StickerDefinition> { Sticker("a", StickerRarityType.Star_1, 1) } },
				new StickerSetDefinition { SetId = "claimed", PrizeState = StickerPrizeStateType.Claimed, SetPrizeResources = new BKResource { PremiumCurrency = 5 }, Stickers = new List<StickerDefinition> { Sticker("b", StickerRarityType.Star_1, 1) } },
				new StickerSetDefinition { SetId = "open", PrizeState = StickerPrizeStateType.Unspecified, SetPrizeResources = new BKResource { PremiumCurrency = 5 }, Stickers = new List<StickerDefinition>() });
			var context = new StickerRewardEventContext();

			// The search fills the context passed in; here it must also return true.
			Assert.True(model.SearchForPendingRewards(context));
			Assert.Equal("done", Assert.Single(context.SetsCompletedToClaim).Definition.SetId);
			Assert.Empty(context.AlbumsCompletedToClaim);
		}
	}
}
