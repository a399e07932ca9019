/*
 * Drives the sticker-duplicates page by linking its view, the duplicates model and the sticker
 * book service. Selection changes start in the view's scroll list or select-all toggle and go to
 * the model. The model's update event comes back here to play sounds, recount the selected stars
 * and refresh the changed row. A trade result signal plays a blast animation and then reloads the
 * list. It settles the promise carried in the context so the sender can go on. The interactivity
 * lock flag, set by a signal, blocks selection handling while the book is busy.
 */
using BoardKings.GUI.StickerBook.Model;
using BoardKings.Utils.StrangeIOC;
using BoardKings.GUI.StickerBook.Data;
using BoardKings.GUI.StickerBook.Duplicates;
using BoardKings.GUI.StickerBook.Signals;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.Extensions;
using RSG;
using BoardKings.Audio.SFX;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using StickerSystem.Services;
using UnityEngine;

namespace BoardKings.GUI.StickerBook
{
	public class StickerDuplicatesMediator : BaseMediator<StickerDuplicatesView>
	{
		/// <summary>
		/// Passed as the last argument when the pool for duplicate rows has to be created here.
		/// </summary>
		private const int STICKER_IN_TRADE_POOL_SIZE = 16;

		[Inject]
		public IStickerBookModel StickerBookModel { get; private set; }
		[Inject]
		public IStickerBookDuplicatesModel StickerBookDuplicatesModel { get; private set; }
		[Inject]
		public StickerBookInteractivityLockSignal StickerBookInteractivityLockSignal { get; private set; }
		[Inject]
		public StickerBookStickersTradeResultSignal StickerBookStickersTradeResultSignal { get; private set; }
		[Inject]
		public IDelayedDispatcher DelayedDispatcher { get; private set; }
		[Inject]
		public IStickerBookService StickerBookService { get; private set; }
		[Inject]
		public IStickerBookAssetProvider StickerBookAssetProvider { get; private set; }
		[Inject]
		public ISFXManager SFXManager { get; private set; }

		/// <summary>
		/// Shared pool of row instances; looked up or created once and handed to the scroll
		/// controller on every page initialization.
		/// </summary>
		private FastPool _stickerInDuplicatesPool;
		/// <summary>
		/// Mirrors the last value sent on the interactivity lock signal; while true, row taps and
		/// model updates are ignored.
		/// </summary>
		private bool _interactionLocked;

		public override void OnRegister()
		{
			base.OnRegister();
			StickerBookStickersTradeResultSignal.AddListener(HandleTradeResult);
			StickerBookInteractivityLockSignal.AddListener(LockUnlockBookInteractivity);
			StickerBookDuplicatesModel.AlbumDuplicatesUpdated.AddListener(HandleAlbumDuplicatesUpdated);
			// Removing before adding keeps at most one subscription of this handler if
			// registration runs more than once.
			StickerBookService.DuplicatesLockTimerTicked -= HandleDuplicatesTimerTick;
			StickerBookService.DuplicatesLockTimerTicked += HandleDuplicatesTimerTick;
		}

		public override void OnRemove()
		{
			StickerBookStickersTradeResultSignal.RemoveListener(HandleTradeResult);
			StickerBookInteractivityLockSignal.RemoveListener(LockUnlockBookInteractivity);
			StickerBookDuplicatesModel.AlbumDuplicatesUpdated.RemoveListener(HandleAlbumDuplicatesUpdated);
			StickerBookService.DuplicatesLockTimerTicked -= HandleDuplicatesTimerTick;
			base.OnRemove();
		}

		public override void OnEnabled()
		{
			base.OnEnabled();
			// Runs on every enable, so the view picks up the current model, lock state and timer
			// each time the page is shown.
			InitializeDuplicatesPage();
		}

		private void LockUnlockBookInteractivity(bool doLock)
		{
			_interactionLocked = doLock;
		}

		private void HandleDuplicatesTimerTick()
		{
			// Ticks keep arriving while the page is hidden; they are dropped until it is visible
			// again.
			if(!MediatedView.gameObject.activeInHierarchy)
			{
				return;
			}
			MediatedView.DuplicatesLockScreen.UpdateTimerLabel(StickerBookService.TimeToEndDuplicatesTradeLock);
			// A delta of zero only re-evaluates the star display against the current lock state,
			// so the view follows the lock turning on or off.
			UpdateWithDeltaStars(0);
		}

		private void InitializeDuplicatesPage()
		{
			// A pool for the same prefab is reused if the manager already has one, so pooled rows
			// are not duplicated across pages.
			if(_stickerInDuplicatesPool == null)
			{
				_stickerInDuplicatesPool = FastPoolManager.GetPool(MediatedView.StickerInDuplicatesPrefab, false);
				if(_stickerInDuplicatesPool == null)
				{
					_stickerInDuplicatesPool = FastPoolManager.CreatePool(MediatedView.StickerInDuplicatesPrefab, true, 0, STICKER_IN_TRADE_POOL_SIZE);
					_stickerInDuplicatesPool.NotificationType = PoolItemNotificationType.Interface;
				}
			}
			MediatedView.Initialize(DelayedDispatcher, StickerBookDuplicatesModel.StickerStarsConversionTable, StickerBookDuplicatesModel, StickerBookService.IsTradingLocked);
			MediatedView.SetBundleAssets(StickerBookAssetProvider, StickerBookDuplicatesModel.AlbumId);
			// Each of the view and scroll events is unsubscribed before being subscribed, because
			// this method runs on every enable.
			MediatedView.OnSelectedAllOrNone -= HandleDuplicatesSelectAll;
			MediatedView.OnSelectedAllOrNone += HandleDuplicatesSelectAll;
			MediatedView.StickerDuplicatesScrollContentController.Initialize(StickerBookDuplicatesModel.AllDuplicates, _stickerInDuplicatesPool, StickerBookAssetProvider, StickerBookModel);
			MediatedView.StickerDuplicatesScrollContentController.OnDuplicateStickerSelected -= HandleDuplicateSelected;
			MediatedView.StickerDuplicatesScrollContentController.OnDuplicateStickerSelected += HandleDuplicateSelected;
			MediatedView.DuplicatesLockScreen.UpdateTimerLabel(StickerBookService.TimeToEndDuplicatesTradeLock);
		}

		private void HandleAlbumDuplicatesUpdated(string stickerId, int deltaSelection)
		{
			// Updates made while the page is hidden or locked change no visuals; the next enable
			// rebuilds everything from the model.
			if(!MediatedView.gameObject.activeInHierarchy || _interactionLocked)
			{
				return;
			}
			// A positive delta plays both the sparkle and the select sound, a negative delta plays
			// only the select sound, and zero plays neither.
			if(deltaSelection > 0)
			{
				SFXManager.Play("StickerBookDuplicatesStarSparkle");
			}
			if(deltaSelection != 0)
			{
				SFXManager.Play("StickerBookDuplicatesSelect");
			}
			UpdateWithDeltaStars(deltaSelection);
			MediatedView.StickerDuplicatesScrollContentController.Refresh(stickerId);
		}

		private void UpdateWithDeltaStars(int deltaStars)
		{
			// The view returns true when the selection has just crossed into the amount that can
			// be converted, which triggers the extra sound once.
			bool hasRecentlyEnteredConvertibleZone = MediatedView.UpdateWithSelectedStars(deltaStars, StickerBookDuplicatesModel, StickerBookService.IsTradingLocked);
			if(hasRecentlyEnteredConvertibleZone)
			{
				SFXManager.Play("StickerBookDuplicatesEnoughToConvert");
			}
		}

		private void HandleDuplicatesSelectAll(bool allStickers)
		{
			// While trading is locked, select-all and select-none do nothing.
			if(StickerBookService.IsTradingLocked)
			{
				return;
			}
			StickerBookDuplicatesModel.SelectAllOrNone(allStickers);
		}

		private void HandleDuplicateSelected(string stickerId, bool allSelected)
		{
			if(_interactionLocked)
			{
				return;
			}
			// Unknown stickers and stickers the player does not own are ignored.
			var sticker = StickerBookModel.Map.GetStickerById(stickerId);
			if(sticker == null || !sticker.HasSticker)
			{
				return;
			}

			// Tapping a sticker whose tradable copies are all selected unselects it. Any other tap
			// selects more. For example, with 3 tradable and 3 selected the tap clears the
			// selection, and with 3 tradable and 1 selected it selects.
			var deSelectingCardInDuplicates = sticker.AmountSelected == sticker.TradableCount;
			if(deSelectingCardInDuplicates)
			{
				StickerBookDuplicatesModel.UnSelectSticker(stickerId, true);
			}
			else
			{
				StickerBookDuplicatesModel.SelectSticker(stickerId, allSelected);
			}
		}

		private void HandleTradeResult(StickerBookTradeResultContext context)
		{
			if(context == null)
			{
				return;
			}
			if(!MediatedView.gameObject.activeInHierarchy)
			{
				// Rejecting lets whoever waits on the trade animation continue without a blast on
				// a hidden page.
				context.TradeAnimationPromise.RejectWithGenericException("Duplicates Page is not visible");
				return;
			}
			
			var result = context.StickersTradeResult;
			if(result != null && result.IsValidForBlast)
			{
				// The star display and the list are reloaded only after the blast finishes, and
				// the promise resolves last, so the sender waits for the whole animation.
				MediatedView.Blast(result.Resource, result.ResourceBlastType)
					.Then(()=>
					      {
						      UpdateWithDeltaStars(0);
						      MediatedView.StickerDuplicatesScrollContentController.Reload(StickerBookDuplicatesModel.AllDuplicates);
						      context.TradeAnimationPromise.Resolve();
					      });
				// The trade sound starts together with the blast, not after it.
				SFXManager.Play("StickerBookDuplicatesTrade", 0.7f);
			}
			else
			{
				// With no blastable result the promise resolves at once, so the sender is never
				// left waiting.
				context.TradeAnimationPromise.Resolve();
			}
		}
	}
}
