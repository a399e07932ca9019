/*
 * Grants a finished trial's prize to the player and plays its collect effects, and reports the
 * claim to analytics. GetPrizeByPosition turns a leaderboard tier's gift list into a TrialPrize,
 * and SetStickerPackData adds the sticker pack badge visuals. SpawnMultiplePrizeFX then runs the
 * prize one step at a time. For each resource it dispatches a fly-to-icon signal, changes the
 * resource model and waits. After that it unlocks the theme and, where allowed, opens the sticker
 * pack flow. Subclasses supply TrialData, and its visual configuration sets up the mediated view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.Economy;
using BoardKings.Game;
using BoardKings.Game.Communication.Server;
using BoardKings.GUI;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.StickerBook;
using BoardKings.Inventory;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using BoardKings.Services;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using BoardKings.Tournament.Communication;
using BoardKings.Types;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;
using RSG;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BoardKings.GUI.Trial
{
	public abstract class BaseTrialPrizeCollectMediator<T> : BaseMediator<T>
		where T : BaseTrialPrizeCollectView
	{
		[Inject]
		public IDelayedDispatcher DelayedDispatcher { get; private set; }

		[Inject]
		public ISFXManager SFXManager { get; private set; }

		[Inject]
		public IResourcesModel ResourcesModel { get; private set; }

		[Inject]
		public IInventoryModel InventoryModel { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IProfilePictureProvider ProfilePictureProvider { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public IBackManager BackManager { get; private set; }

		[Inject]
		public ShopResourceBoughtSignal ShopResourceBoughtSignal { get; private set; }

		[Inject]
		public ITrialExceptionHandler TrialExceptionHandler { get; private set; }

		[Inject]
		public IStickerBookService StickerBookService { get; private set; }

		[Inject]
		public IStickerBookAssetProvider StickerBookAssetProvider { get; private set; }

		[Inject]
		public IBKEventService BKEventService { get; private set; }

		[Inject]
		public IPlayerEngagementService PlayerEngagementService { get; private set; }

		/// <summary>
		/// Passes the trial's visual configuration to the view; the view needs this before
		/// GetSFXPositionByType works, because that call reads the proxy set up here.
		/// </summary>
		protected virtual void InitializeView()
		{
			MediatedView.Initialize(TrialData.TrialVisualConfiguration);
		}

		/// <summary>
		/// A null prize resolves at once. Otherwise each step starts only after the one before it
		/// resolves. The order is keys, energy, gems, the theme effect, the theme unlock, then
		/// stickers. Amounts of zero resolve at once inside SpawnSinglePrizeFX, so those steps add
		/// no delay.
		/// </summary>
		protected IPromise SpawnMultiplePrizeFX(TrialPrize prize)
		{
			if (prize == null)
			{
				return Promise.Resolved();
			}
			
			return Promise.Sequence(() => SpawnSinglePrizeFX(prize.Resource.Keys,
					ResourceChangeIndicator.ResourceType.Keys),
				() => SpawnSinglePrizeFX(prize.Resource.Energy,
					ResourceChangeIndicator.ResourceType.Energy),
				() => SpawnSinglePrizeFX(prize.Resource.PremiumCurrency,
					ResourceChangeIndicator.ResourceType.Gems),
				() => SpawnSinglePrizeFX(prize.ThemeId != null ? 1 : 0, ResourceChangeIndicator.ResourceType.Theme),
				() => CollectTheme(prize.ThemeId),
				() => CollectStickers(prize.HasRealStickers)
			);
		}
		
		/// <summary>
		/// Resolves at once unless the prize has real stickers, engagement allows opening packs and
		/// the sticker book is interactable. Otherwise the returned promise resolves only when a
		/// StickerPackRewardExit event arrives, so the sequence waits for the sticker pack flow to
		/// close.
		/// </summary>
		protected IPromise CollectStickers(bool hasRealStickers)
		{
			if (!hasRealStickers || !PlayerEngagementService.CanOpenStickerPacks || !StickerBookService.IsInteractable)
			{
				return Promise.Resolved();
			}

			Promise promise = new Promise();
			DelayedDispatcher.DelayedPromise(COLLECT_STICKERS_DELAY).Then(() =>
			{
				// The exit handler is subscribed before the trigger is published, so an exit event
				// raised while the trigger is being handled is still caught.
				BKEventService.SubscribeHandler(BKEventType.StickerPackRewardExit, () =>
				{
					promise.Resolve();
				}, true);

				BKEventService.PublishEvent(BKEventType.TriggerStickerPackTrialFinished);
			});

			return promise;
		}

		/// <summary>
		/// Amounts of zero or less do nothing. The visual amount is capped at
		/// MAXIMUM_VISUAL_RESOURCE_AMOUNT, so 250 keys send 10 flying icons but still add all 250.
		/// The returned promise resolves after COLLECT_ANIMATION_DELAY, which spaces the effects
		/// apart in the sequence.
		/// </summary>
		protected IPromise SpawnSinglePrizeFX(long resourceAmount,
			ResourceChangeIndicator.ResourceType resourceType)
		{
			if (resourceAmount <= 0)
			{
				return Promise.Resolved();
			}

			ShopResourceBoughtSignalContext shopResourceBoughtSignalContext = new ShopResourceBoughtSignalContext
			{
				ResourceVisualAmount = Math.Min(resourceAmount, MAXIMUM_VISUAL_RESOURCE_AMOUNT),
				WorldPosition = MediatedView.GetSFXPositionByType(resourceType),
				Type = resourceType
			};
			ShopResourceBoughtSignal.Dispatch(shopResourceBoughtSignalContext);

			SetResourceByType(resourceAmount, resourceType);
			
			return DelayedDispatcher.DelayedPromise(COLLECT_ANIMATION_DELAY);
		}

		/// <summary>
		/// Returns null for a missing tier, an empty gift list, or a tier whose resources are all
		/// zero with no theme and no sticker pack. SingleOrDefault throws if the list holds two
		/// gifts of the same type. prizeThemeId is used only when the tier contains a Theme gift,
		/// so a theme id passed for a tier without one is dropped.
		/// </summary>
		protected TrialPrize GetPrizeByPosition(LeaderboardPositionPrize<GiftingValuablesType> prizeTier,
			byte? prizeThemeId = null,
			Dictionary<int, string> styles = null,
			Dictionary<int, StickerPackPrizeInfo> stickerPacksPrizes = null,
			string albumId = null)
		{
			if(prizeTier == null || prizeTier.GiftValuablesAmount.IsNullOrEmpty())
			{
				return null;
			}
			List<ValuableGift<GiftingValuablesType>> valuableGifts = prizeTier.GiftValuablesAmount;

			ValuableGift<GiftingValuablesType> keysAmount =
				valuableGifts.SingleOrDefault(gift => gift.Valuable == GiftingValuablesType.Keys);

			ValuableGift<GiftingValuablesType> premiumAmount =
				valuableGifts.SingleOrDefault(gift => gift.Valuable == GiftingValuablesType.Premium);

			ValuableGift<GiftingValuablesType> rollsAmount =
				valuableGifts.SingleOrDefault(gift => gift.Valuable == GiftingValuablesType.Energy);

			ValuableGift<GiftingValuablesType> theme =
				valuableGifts.SingleOrDefault(gift => gift.Valuable == GiftingValuablesType.Theme);

			BKResource trialResource = new BKResource
			{
				Keys = keysAmount != null ? keysAmount.Amount : 0,
				PremiumCurrency = premiumAmount != null ? (int)premiumAmount.Amount : 0,
				Energy = rollsAmount != null ? (int)rollsAmount.Amount : 0
			};

			TrialPrize trialPrize = new TrialPrize(trialResource, theme != null ? prizeThemeId : null);
			trialPrize.StickerPackData = SetStickerPackData(valuableGifts, styles, stickerPacksPrizes, albumId);
			// Real stickers means SetStickerPackData produced badge data, which needs an
			// initialized, visible sticker book and a StickerPack gift.
			trialPrize.HasRealStickers = trialPrize.StickerPackData != null;
			if (trialPrize.Resource.IsZero && trialPrize.ThemeId == null && trialPrize.StickerPackData == null)
			{
				return null;
			}

			return trialPrize;
		}

		/// <summary>
		/// The StickerPack gift's Amount is used as a pack id, not a count; it keys both
		/// dictionaries. Find takes the first StickerPack gift. The returned data starts with
		/// fallback styling and any rarity, count and text from stickersPrizes. If a style id
		/// exists, the album's pack skins load asynchronously and may restyle the same object after
		/// it has been returned.
		/// </summary>
		protected StickerPackBadgeVisualData SetStickerPackData(List<ValuableGift<GiftingValuablesType>> giftValuablesAmount,
			Dictionary<int, string> stickerPackStyles,
			Dictionary<int, StickerPackPrizeInfo> stickerPacksPrizes, string stickerPackAlbumId)
		{
			if (giftValuablesAmount.IsNullOrEmpty())
			{
				return null;
			}

			if (!StickerBookService.IsStickerBookInitialized || StickerBookService.IsStickerBookHidden)
			{
				return null;
			}

			ValuableGift<GiftingValuablesType> stickers =
				giftValuablesAmount.Find(g => g.Valuable == GiftingValuablesType.StickerPack);

			if (stickers == null)
			{
				return null;
			}

			// An empty or null album id falls back to the sticker book's active album.
			string appliedAlbumId = !String.IsNullOrEmpty(stickerPackAlbumId)
				? stickerPackAlbumId
				: StickerBookService.ActiveAlbumId;

			int packId = (int)stickers.Amount;

			// Get the default styling as a fallback.
			Sprite styleImage = StickerExtensions.GetFallbackPackIndicator();
			var visualData = new StickerPackBadgeVisualData
			{
				StyleImage = styleImage,
				StyleColor = StickerExtensions.GetFallbackPackTextColor(),
				TextColor = Color.white
			};

			if (stickerPacksPrizes != null &&
			    stickerPacksPrizes.ContainsKey(packId))
			{
				StickerPackPrizeInfo pack = stickerPacksPrizes[packId];
				visualData.NumberOfStars = pack.StickerRarity.ToLevel();
				visualData.StickersCount = pack.StickerCount;
				visualData.StickersOfRarityText = pack.StickersOfRarityText;
			}

			if (stickerPackStyles != null &&
			    stickerPackStyles.ContainsKey(packId))
			{
				string stickerPackStyleId = stickerPackStyles[packId];
				StickerBookAssetProvider.GetAlbumPackAssets(appliedAlbumId).Then(bundle =>
				{
					PutPackInData(bundle.PackSkins, stickerPackStyleId, visualData);
				});
			}

			return visualData;
		}

		/// <summary>
		/// Leaves the fallback styling in place when no skin matches styleId or the skin has no
		/// indication sprite; otherwise it copies the sprite and color and calls Update so the
		/// badge reflects the late change.
		/// </summary>
		private static void PutPackInData(StickerPackSkin[] skins, string styleId, StickerPackBadgeVisualData visualData)
		{
			StickerPackSkin skin = skins.GetSkinById(styleId);
			if (skin == null || skin.IndicationSprite.IsNull())
			{
				return;
			}

			visualData.StyleImage = skin.IndicationSprite;
			visualData.StyleColor = skin.PackColor;
			visualData.Update();
		}
		
		/// <summary>
		/// Sends a tournament claim event for the local player's leaderboard position. It skips
		/// sending when the player is not on the leaderboard or the position has no gifts.
		/// ToDictionary throws if the tier lists the same gift type twice. An empty tier name or
		/// leaderboard id is sent as null.
		/// </summary>
		protected void ReportPrizeCollect(IPlayerTrialService trialService, BoardKings.Trial.Data.TrialTypes trialType)
		{
			LeaderboardPlayer player = trialService.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId);
			if (player == null)
			{
				return;
			}

			LeaderboardPositionPrize<GiftingValuablesType> prize = trialService.GetPrizeByPosition(player.Position);
			if(prize == null || prize.GiftValuablesAmount.IsNullOrEmpty())
			{
				return; 
			}

			Dictionary<GiftingValuablesType, long> giftValuablesAmount = prize.GiftValuablesAmount.ToDictionary(gift => gift.Valuable,
				gift => (long) gift.Amount);

			BKAnalyticsEventTournamentClaim analyticsClaimTournamentEvent = new BKAnalyticsEventTournamentClaim(
				player.Position, (int) player.TournamentScore, giftValuablesAmount, trialService.TrialId, trialType)
			{
				PreviousTournamentTier = prize.Name.IsNullOrEmpty() ? null : prize.Name,
				PreviousTournamentLeaderBoardID = trialService.LeaderboardId.IsNullOrEmpty() ? null : trialService.LeaderboardId
			};

			BKAnalyticsManager.SendSessionEvent(analyticsClaimTournamentEvent);
		}

		/// <summary>
		/// Maps any collect failure to the client error code for a failed completed-tournament
		/// fetch before handing it to the trial exception handler.
		/// </summary>
		protected virtual void HandlePrizeCollectActionException(Exception ex)
		{
			int clientErrorCode =
				ErrorCodeUtils.GetClientErrorCode(ClientReportableEventType
					.CompletedTournamentForPrizeCollectFetchFailed);
			this.TrialExceptionHandler.HandleTrialActionException(ex, clientErrorCode);
		}

		protected abstract IPlayerTrialData TrialData { get; }

		/// <summary>
		/// Keys are added after COLLECT_GRADUAL_CHANGE_DELAY through DelayedModifyResources; energy
		/// and gems are added at once. Theme only plays a sound here, because CollectTheme does the
		/// unlock as a later step in the sequence.
		/// </summary>
		private void SetResourceByType(long resourceAmount, ResourceChangeIndicator.ResourceType resourceType)
		{
			BKResource resource = new BKResource();
			switch (resourceType)
			{
				case ResourceChangeIndicator.ResourceType.Keys:
					SFXManager.Play("StepOnCarrots");
					resource.Keys = resourceAmount;
					DelayedModifyResources(resource);
					break;

				case ResourceChangeIndicator.ResourceType.Energy:
					SFXManager.Play("StepOnCard");
					resource.SetLongEnergySafe(resourceAmount);
					ResourcesModel.ModifyResources(resource);
					break;

				case ResourceChangeIndicator.ResourceType.Gems:
					SFXManager.Play("StepOnCash");
					resource.SetLongPremiumSafe(resourceAmount);
					ResourcesModel.ModifyResources(resource);
					break;

				case ResourceChangeIndicator.ResourceType.Theme:
					SFXManager.Play("StepOnCarrots");
					break;
			}
		}

		private void DelayedModifyResources(BKResource resources)
		{
			DelayedDispatcher.Dispatch(() => { ResourcesModel.ModifyResources(resources); }, COLLECT_GRADUAL_CHANGE_DELAY);
		}

		private IPromise CollectTheme(byte? themeId)
		{
			if(themeId != null)
			{
				// Auto collect theme
				InventoryModel.UnlockTheme(themeId.Value);
			}

			return Promise.Resolved();
		}

		/// <summary>
		/// Delay values passed to DelayedDispatcher, plus the cap on icons shown per resource
		/// effect.
		/// </summary>
		private const float COLLECT_GRADUAL_CHANGE_DELAY = 1.5f;
		private const float COLLECT_ANIMATION_DELAY = 0.6f;
		private const float COLLECT_STICKERS_DELAY = 1.25f;
		private const int MAXIMUM_VISUAL_RESOURCE_AMOUNT = 10;
	}
}
