/*
 * Initialize takes the login data, fills the service's state and starts a repeating one-second
 * timer that counts down the trade lock and the active album, raising tick events and, when the
 * album reaches zero, the expiry event and the availability signal. The active album is not
 * stored: each access looks it up in the model's book as the first album in the Active state, so
 * ActiveAlbumId, IsStickerBookActive and the timer all follow the model. Packs and duplicate
 * exchanges change the sticker view models in place. The last active album id and the
 * storyteller-seen flag persist in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.GUI.Economy;
using BoardKings.GUI.StickerBook.Data;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.PlayerTrial.Data;
using BoardKings.StickerSystem.Communication;
using BoardKings.Timing.Timer;
using MideRel.Extensions;
using RSG;
using strange.extensions.signal.impl;
using StickerSystem.Services;
using UnityEngine;

namespace BoardKings.StickerSystem.Services
{
	/// <summary>
	/// The sticker book's state after its login (StickerBookSetupCommand): the active album and its timer, the duplicates' trade lock,
	/// the packs on the board's tiles, the stickers that packs add, the trades of duplicates and the storyteller's first-time flow.
	/// </summary>
	public class StickerBookService : IStickerBookService, IStickerBookUpdater
	{
		/// <summary>
		/// PlayerPrefs keys; the storyteller key gets the active album id appended, giving one flag
		/// per album.
		/// </summary>
		private const string PLAYERPREFS_LAST_ACTIVE_ALBUM = "StickerBookLastActiveAlbumId";
		private const string PLAYERPREFS_EXPIRED_ALBUM_EMPTY = "EMPTY";
		private const string PLAYERPREFS_STORYTELLER_SEEN = "StickerBookStorytellerSeen_";

		private readonly Signal _setUpComplete = new Signal();
		private readonly Signal _showStoryteller = new Signal();
		private readonly Signal _onStickerBookAvailabilityChanged = new Signal();
		private readonly Signal _onNewStickersStateChange = new Signal();
		private readonly Signal _serviceStartedSignal = new Signal();
		private readonly Signal _shuffleItemsSignal = new Signal();
		private readonly Signal<string> _packOnStyleUpdatedSignal = new Signal<string>();

		private List<int> _packTiles = new List<int>();
		/// <summary>
		/// Seconds until duplicates can be traded again; counted down by OnTimerTick and reset from
		/// the login and trade responses.
		/// </summary>
		private int _tradeLockRemainingTimeInSec;
		private bool _isComingSoon;
		private Timer _timer;

		[Inject]
		public ICollectiblesServerMediatorService CollectiblesServerMediatorService { get; private set; }

		[Inject]
		public IStickerBookModel StickerBookModel { get; private set; }

		[Inject]
		public IStickerBookDuplicatesModel StickerBookDuplicatesModel { get; private set; }

		[Inject]
		public ITimerRunner TimerRunner { get; private set; }

		[Inject]
		public IResourcesModel ResourcesModel { get; private set; }

		public event Action AlbumTimerTicked;
		public event Action DuplicatesLockTimerTicked;
		public event Action AlbumTimeExpired;

		public bool IsStickerBookInitialized { get; private set; }
		public bool IsStickerBookActive => IsStickerBookInitialized && ActiveAlbum != null;
		public bool IsStickerBookHidden { get; private set; }
		public bool IsStickerSidePanelComingSoon => _isComingSoon;
		/// <summary>
		/// Needs an active album too, so ActiveAlbum.IsHidden is only read when one exists.
		/// </summary>
		public bool IsInteractable => IsStickerBookActive && !IsStickerBookHidden && !ActiveAlbum.IsHidden;
		public bool IsTradingLocked => _tradeLockRemainingTimeInSec > 0;
		public Signal SetUpComplete => _setUpComplete;
		public Signal ShowStoryteller => _showStoryteller;
		public bool IsStorytellerVisible { get; set; }
		public Signal OnStickerBookAvailabilityChanged => _onStickerBookAvailabilityChanged;
		/// <summary>
		/// A negative remaining time is floored at zero, and no album gives zero.
		/// </summary>
		public TimeSpan TimeToEndActiveAlbum => TimeSpan.FromSeconds(ActiveAlbum == null ? 0 : Mathf.Max(0, ActiveAlbum.RemainingTimeInSec));
		public TimeSpan TimeToEndDuplicatesTradeLock => TimeSpan.FromSeconds(Mathf.Max(0, _tradeLockRemainingTimeInSec));
		public StickerTriggerData[] Triggers { get; private set; }

		public bool IsFTUE { get; set; }
		public bool ResponseFTUE { get; set; }
		public bool TutorialStartsOnDuplicates { get; set; }
		public Signal OnNewStickersStateChange => _onNewStickersStateChange;
		public string CurrentlyViewedAlbum { get; private set; }

		public string LastActiveAlbumId
		{
			get { return PlayerPrefs.GetString(PLAYERPREFS_LAST_ACTIVE_ALBUM, PLAYERPREFS_EXPIRED_ALBUM_EMPTY); }
			set { PlayerPrefs.SetString(PLAYERPREFS_LAST_ACTIVE_ALBUM, value); }
		}

		public bool WasStorytellerSeenInThisAlbum
		{
			// With no active album, ActiveAlbumId is null and the key is the bare prefix, since
			// concatenating null adds nothing.
			get { return PlayerPrefs.GetInt(PLAYERPREFS_STORYTELLER_SEEN + ActiveAlbumId, 0) == 1; }
			set { PlayerPrefs.SetInt(PLAYERPREFS_STORYTELLER_SEEN + ActiveAlbumId, value ? 1 : 0); }
		}

		// the album that the server runs now
		public StickerAlbumDefinition ActiveAlbum
		{
			// Evaluated on every access; a null book gives null, and with several active albums
			// the first one wins.
			get { return StickerBookModel.Book == null ? null : StickerBookModel.Book.Albums.FirstOrDefault(album => album.State == StickerAlbumStateType.Active); }
		}

		public string ActiveAlbumId => ActiveAlbum == null ? null : ActiveAlbum.AlbumId;

		// the board's tiles that hold a sticker pack
		public List<int> QuestCollectibleTiles => _packTiles;
		public Signal ServiceStartedSignal => _serviceStartedSignal;
		public Signal ShuffleItemsSignal => _shuffleItemsSignal;
		public string CurrentActivePackOnTileStyle { get; private set; }
		public Signal<string> PackOnStyleUpdatedSignal => _packOnStyleUpdatedSignal;

		public void Initialize(ServerResponseCollectiblesLogin loginResponse)
		{
			// ComingSoon is nullable, and a missing value counts as false.
			IsStickerBookHidden = loginResponse.IsHidden;
			_isComingSoon = loginResponse.ComingSoon ?? false;
			Triggers = loginResponse.Triggers;
			_tradeLockRemainingTimeInSec = loginResponse.TradeLockRemainingTimeInSec;
			// The duplicates model is only set up when the book already has an active album.
			if (ActiveAlbum != null)
			{
				StickerBookDuplicatesModel.Initialize(ActiveAlbumId, loginResponse.StarsToResourcesMap, ActiveAlbum.IsExchangeEnabled);
			}

			// Silent, so the shuffle signal is not raised during login.
			SetQuestItems(loginResponse.LocalRewardPackLocations, silent: true);
			IsStickerBookInitialized = true;
			// StartTimer stops any earlier timer, so a second Initialize leaves a single timer
			// running.
			StartTimer();
			_serviceStartedSignal.Dispatch();
		}

		public void CompleteSetUp()
		{
			_setUpComplete.Dispatch();
		}

		public void SetQuestItems(List<int> questItems, bool silent)
		{
			// A null list keeps the previous tiles rather than clearing them.
			if (questItems == null)
			{
				return;
			}

			// The list is kept as the same object, so later changes by the caller show through
			// QuestCollectibleTiles.
			_packTiles = questItems;
			if (!silent)
			{
				_shuffleItemsSignal.Dispatch();
			}
		}

		public bool BookContainsNewStickers()
		{
			return ActiveAlbumStickers().Any(sticker => sticker.IsNew);
		}

		public bool BookContainsHasLuckyMiniGameStickers()
		{
			return ActiveAlbumStickers().Any(sticker => sticker.HasLuckyStickerMiniGame);
		}

		public IPromise StartFTUEHandling(bool isResponseFTUE)
		{
			// Once true, IsFTUE is not cleared here; CompletedFTUE or the setter clears it.
			IsFTUE = IsFTUE || isResponseFTUE;
			ResponseFTUE = false;
			return SetupStoryteller(immediate: IsFTUE);
		}

		public IPromise<ServerResponseCollectiblesClaimPrize> StickerBookClaimMiniGamePrize(string stickerId, GiftingValuablesType giftType)
		{
			return CollectiblesServerMediatorService.StickerBookClaimMiniGamePrize(stickerId, giftType);
		}

		// the stickers of packs that a server response brought join the book: owned once more, new where it is the first one
		public void AddPacks(List<StickerPack> packs)
		{
			foreach (string stickerId in packs.SelectMany(pack => pack.StickerIds))
			{
				StickerViewModel sticker = StickerBookModel.Map.GetStickerById(stickerId);
				// Unknown sticker ids are skipped without being counted.
				if (sticker == null)
				{
					continue;
				}

				sticker.Definition.AmountOwned++;
				// A sticker stays new if it was, and becomes new when this copy is its first:
				// owned 0 going to 1 sets the flag, owned 2 going to 3 leaves it as it was.
				sticker.IsNew = sticker.IsNew || sticker.Definition.AmountOwned == 1;
				sticker.IsNewInPack = true;
			}
		}

		public void MarkCurrentlyViewedAlbum(string albumId)
		{
			CurrentlyViewedAlbum = albumId;
		}

		public void MarkSetAsViewedInAlbum(string setId)
		{
			// Expects the set id to be in the map.
			StickerBookModel.Map.GetSetById(setId).Stickers.ForEach(sticker => sticker.IsNew = false);
			TriggerNewStickersStateChange();
		}

		public void MarkStickersViewedInPack(List<string> stickerIds)
		{
			// Null entries for ids that are not found are skipped.
			StickerBookModel.Map.GetStickersByIds(stickerIds).Where(sticker => sticker != null).ForEach(sticker => sticker.IsNewInPack = false);
		}

		public void TriggerNewStickersStateChange()
		{
			_onNewStickersStateChange.Dispatch();
		}

		public void CompletedFTUE()
		{
			IsFTUE = false;
			ResponseFTUE = false;
		}

		public IPromise SetupStoryteller(bool immediate)
		{
			_showStoryteller.Dispatch();
			return Promise.Resolved();
		}

		// the selected duplicates go to the server; those it converted leave the book, the trade locks for the time it answers
		public IPromise<StickersTradeResult> ExchangeSelectedDuplicates()
		{
			// Only stickers with a selected amount above zero are sent, as a map from id to
			// amount; the list is kept for the response handler.
			List<StickerViewModel> selected = StickerBookModel.Map.GetStickersOfAlbumId(StickerBookDuplicatesModel.AlbumId)
				.Where(sticker => sticker.AmountSelected > 0).ToList();
			return CollectiblesServerMediatorService.StickerBookExchangeStickers(StickerBookDuplicatesModel.AlbumId,
					selected.ToDictionary(sticker => sticker.Definition.StickerId, sticker => sticker.AmountSelected))
				.Then(response =>
				{
					foreach (StickerViewModel sticker in selected)
					{
						int left = 0;
						// Stickers the response does not list keep their owned count, and only
						// their selection is cleared.
						if (response.StickerIdsLeft != null && response.StickerIdsLeft.TryGetValue(sticker.Definition.StickerId, out left))
						{
							// Owned falls by what was actually traded: 3 selected with 1 left
							// lowers owned by 2.
							sticker.Definition.AmountOwned -= sticker.AmountSelected - left;
						}

						sticker.AmountSelected = 0;
					}

					// The response sets a new trade lock, which the timer then counts down.
					_tradeLockRemainingTimeInSec = response.TradeLockRemainingTimeInSec;
					ResourcesModel.UpdateResourceModel(response.GainedResources);
					StickerBookDuplicatesModel.AlbumDuplicatesUpdated.Dispatch(string.Empty, 0);
					return new StickersTradeResult
					{
						Resource = response.GainedResources,
						ResourceBlastType = response.GainedResources.IsZero ? ResourceBlastType.NoBlast : ResourceBlastType.Medium
					};
				});
		}

		private IEnumerable<StickerViewModel> ActiveAlbumStickers()
		{
			// No active album gives an empty sequence, so both Any checks return false.
			return ActiveAlbum == null ? Enumerable.Empty<StickerViewModel>() : StickerBookModel.Map.GetStickersOfAlbumId(ActiveAlbumId);
		}

		// each second: the active album's time and the trade lock run down
		private void StartTimer()
		{
			if (_timer != null)
			{
				_timer.Stop();
			}

			_timer = TimerRunner.FireTimer(interval: 1f, callback: timer => OnTimerTick(), repeat: true, waitSeconds: 0f, isTimestamp: true);
		}

		private void OnTimerTick()
		{
			// The lock counts down only while positive, and its tick event fires only then.
			if (_tradeLockRemainingTimeInSec > 0)
			{
				_tradeLockRemainingTimeInSec--;
				DuplicatesLockTimerTicked.SafeInvoke();
			}

			StickerAlbumDefinition album = ActiveAlbum;
			// A missing or expired album stops here, so expiry fires once, on the tick that
			// reaches zero.
			if (album == null || album.RemainingTimeInSec <= 0)
			{
				return;
			}

			album.RemainingTimeInSec--;
			AlbumTimerTicked.SafeInvoke();
			if (album.RemainingTimeInSec <= 0)
			{
				AlbumTimeExpired.SafeInvoke();
				_onStickerBookAvailabilityChanged.Dispatch();
			}
		}
	}
}
