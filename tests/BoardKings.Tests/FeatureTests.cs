using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Logs;
using BoardKings.StickerSystem;
using MideRel.Configuration.Concrete;
using MideRel.Configuration.Data;
using MideRel.Configuration.Interfaces;
using strange.extensions.injector.impl;
using StickerSystem.Services;
using Xunit;

namespace BoardKings.Tests
{
	// The sticker book's models (jobs F3, F4), made and injected as the game context binds them.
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
			_binder.Bind<IStickerBookModel>().To<StickerBookModel>().ToSingleton();
			_binder.Bind<StickerBookDuplicatesModel>().ToSingleton();
		}

		private static StickerDefinition Sticker(string id, StickerRarityType rarity, int owned)
		{
			return new StickerDefinition { StickerId = id, Rarity = rarity, AmountOwned = owned };
		}

		private IStickerBookModel Book(params StickerSetDefinition[] sets)
		{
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

		// F3: the selected duplicates are traded for the highest star tier they reach, with the fewest stickers.
		[Fact]
		public void SelectedDuplicatesTradeForTheHighestTierTheirStarsReach()
		{
			Book(new StickerSetDefinition
			{
				SetId = "set",
				Stickers = new List<StickerDefinition> { Sticker("x", StickerRarityType.Star_3, 2), Sticker("y", StickerRarityType.Star_2, 3), Sticker("z", StickerRarityType.Star_1, 1) }
			});
			var duplicates = _binder.GetInstance<StickerBookDuplicatesModel>();
			duplicates.Initialize("album", new Dictionary<int, BKResource> { { 3, new BKResource { Cash = 100 } }, { 5, new BKResource { Cash = 300 } } }, true);

			duplicates.SelectSticker("x");
			duplicates.SelectSticker("x"); // the last card of a sticker is never traded
			duplicates.SelectSticker("y", true);
			duplicates.SelectSticker("z"); // no duplicate

			Assert.Equal(7, duplicates.TotalSelectedStars);
			var result = duplicates.GetCurrentConversionResult();
			Assert.Equal(5, result.Tier.Stars);
			Assert.Equal(300, result.Tier.Resource.Cash);
			Assert.Equal(1, result.StickerAmountsByIdMap["x"]);
			Assert.Equal(1, result.StickerAmountsByIdMap["y"]);
			Assert.True(duplicates.IsTradeAvailable("album"));
		}

		// F4: only completed sets whose prize is pending (and has resources) wait to be claimed.
		[Fact]
		public void CompletedSetsWithAPendingPrizeWaitToBeClaimed()
		{
			var model = Book(
				new StickerSetDefinition { SetId = "done", PrizeState = StickerPrizeStateType.Pending, SetPrizeResources = new BKResource { PremiumCurrency = 5 }, Stickers = new List<StickerDefinition> { Sticker("a", StickerRarityType.Star_1, 1) } },
				new StickerSetDefinition { SetId = "claimed", PrizeState = StickerPrizeStateType.Claimed, SetPrizeResources = new BKResource { PremiumCurrency = 5 }, Stickers = new List<StickerDefinition> { Sticker("b", StickerRarityType.Star_1, 1) } },
				new StickerSetDefinition { SetId = "open", PrizeState = StickerPrizeStateType.Unspecified, SetPrizeResources = new BKResource { PremiumCurrency = 5 }, Stickers = new List<StickerDefinition>() });
			var context = new StickerRewardEventContext();

			Assert.True(model.SearchForPendingRewards(context));
			Assert.Equal("done", Assert.Single(context.SetsCompletedToClaim).Definition.SetId);
			Assert.Empty(context.AlbumsCompletedToClaim);
		}
	}
}
