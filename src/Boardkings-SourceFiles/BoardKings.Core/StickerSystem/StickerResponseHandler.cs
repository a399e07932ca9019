/*
 * Collects sticker packs that arrive in game server responses or are handed in by other handlers.
 * It queues them in groups, one per source, and releases a group when its trigger events fire.
 * RegisterHandler must run first: it hooks the server response stream and builds the group table,
 * keyed by response type, with a default group for everything not in the table. A group subscribes
 * to its event list the first time it gets packs. HandleStickerTrigger then either dispatches the
 * reward signal or, if packs cannot be opened yet, parks them in the default group, and afterwards
 * empties and unsubscribes the fired group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Gatcha.Communication;
using BoardKings.Layouts;
using BoardKings.Logs;
using BoardKings.MissonQuest.Communication;
using BoardKings.Services;
using BoardKings.StickerSystem.Services;
using BoardKings.Tournament.Communication;
using BoardKings.Types;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using MideRel.Extensions;
using MideRel.Logs;

namespace BoardKings.StickerSystem
{
	public class StickerResponseHandler : IStickerResponseHandler
	{
		/// <summary>
		/// Initial capacity for every group's pending pack list, including the fresh list a group
		/// gets after it fires.
		/// </summary>
		private const int DEFAULT_STICKER_PACKS_CAPACITY = 4;
		private const string CALLBACK_ERROR = "Called Sticker Handle callback, without having any registration {0}";
		private const string OPENINING_STICKERS_EXCEPTION = "Cant dispatch reward signal with available stickerspack {0} with exception {1}";
		private const string REGISTER_DUPLICATE = "The handler is already registered to gameServer, when is this happening?";
		
		[Inject]
		public ContextBeingDestroyedSignal ContextBeingDestroyedSignal { get; private set; }
		[Inject]
		public IBKEventService BKEventService { get; private set; }
		[Inject]
		public IPlayerEngagementService PlayerEngagementService { get; private set; }
		[Inject]
		public IBKLoggingService BKLogginService { get; private set; }
		[Inject]
		public IStickerBookUpdater StickerBookUpdater { get; private set; }
		[Inject]
		public IStickerBookAssetProvider StickerProvider { get; private set; }
		[Inject]
		public IStickerBookService StickerBookService { get; private set; }
		[Inject]
		public IStickerBookModel StickerBookModel { get; private set; }
		[Inject]
		public StickerPacksRewardSignal StickerPacksRewardSignal { get; private set; }

		private Dictionary<Type, PacksResponseGroup> _groups;
		private PacksResponseGroup _defaultGroup;

		/// <summary>
		/// Guards against subscribing HandleStickerResponse twice, which would queue each
		/// response's packs twice.
		/// </summary>
		private bool _isHandlerRegistered;

		public void RegisterHandler(IGameServerMediatorService gameServerMediatorService)
		{
			if (_isHandlerRegistered)
			{
				BKLogginService.Log(REGISTER_DUPLICATE, LogLevelType.Error);
				return;
			}
			_isHandlerRegistered = true;

			gameServerMediatorService.ResponseReceived += HandleStickerResponse;

			// memory cleanup
			ContextBeingDestroyedSignal.AddOnce(() => RemoveStickerHandling(gameServerMediatorService));
			
			// The default group collects packs from any response type not listed in _groups. It
			// also receives packs parked by other groups whose trigger fired while packs could not
			// be opened.
			_defaultGroup = new PacksResponseGroup
			{
				Key = StickerBookEventTriggerGroup.StickerHandOutPoints,
				List = new List<StickerPack>(DEFAULT_STICKER_PACKS_CAPACITY)
			};
			
			// GetGroupByResponseType looks up the exact runtime type, so a subclass of a listed
			// response type lands in the default group. The BaseServerResponse entry is the same
			// object as _defaultGroup.
			_groups = new Dictionary<Type, PacksResponseGroup>(2)
			{
				{typeof(BaseServerResponse), _defaultGroup},
				{typeof(ServerResponseLayoutTransition), new PacksResponseGroup
				{
					Key = StickerBookEventTriggerGroup.StickerPackWhenNewBoardReady,
					List = new List<StickerPack>(DEFAULT_STICKER_PACKS_CAPACITY)
				}},
				{typeof(ServerResponseSpinMissionWheel), new PacksResponseGroup
				{
					Key = StickerBookEventTriggerGroup.StickerPackWhenMissionQuestWon,
					List = new List<StickerPack>(DEFAULT_STICKER_PACKS_CAPACITY)
				}},
				{typeof(ServerResponseCollectTournamentPrize), new PacksResponseGroup
				{
					Key = StickerBookEventTriggerGroup.StickerPackWhenTrialFinished,
					List = new List<StickerPack>(DEFAULT_STICKER_PACKS_CAPACITY)
				}},
				{typeof(BoardKings.StickerSystem.Communication.ServerResponseCollectiblesClaimPrize), new PacksResponseGroup
				{
					Key = StickerBookEventTriggerGroup.StickerPackWhenClaimedPrizeForLuckyStickerMinigame,
					List = new List<StickerPack>(DEFAULT_STICKER_PACKS_CAPACITY)
				}},
			};
		}

		/// <summary>
		/// Runs once, on context destruction. Besides detaching from the response stream, it
		/// removes every active group subscription so no group callback fires after teardown.
		/// </summary>
		private void RemoveStickerHandling(IGameServerMediatorService gameServerMediatorService)
		{
			gameServerMediatorService.ResponseReceived -= HandleStickerResponse;
			foreach (KeyValuePair<Type, PacksResponseGroup> response in _groups)
			{
				if (response.Value.SubscriptionToken.HasValue)
				{
					BKEventService.RemoveHandlerGroup(response.Value.Key, response.Value.SubscriptionToken.Value);
					response.Value.SubscriptionToken = null;
				}
			}
		}

		/// <summary>
		/// Used when groupType comes from external context
		/// </summary>
		public void SubscribePacksToEventGroup(List<StickerPack> packs, ReadOnlyCollection<BKEventType> eventsGroup, Type groupType)
		{
			// Needs RegisterHandler to have run, since _groups is created there. A groupType seen
			// for the first time creates a group keyed by the given event list. Later calls with
			// the same type keep that first list and only append packs.
			if (packs.IsNullOrEmpty() || eventsGroup.IsNullOrEmpty())
			{
				return;
			}
			PrewarmBundles(packs);
			if (!_groups.ContainsKey(groupType))
			{
				_groups[groupType] = new PacksResponseGroup
				{
					Key = eventsGroup,
					List = new List<StickerPack>(DEFAULT_STICKER_PACKS_CAPACITY)
				};
			}
			PrewarmBundles(packs);
			PacksResponseGroup group = _groups[groupType];
			group.List.AddRange(packs);
			if (!group.SubscriptionToken.HasValue)
			{
				// The lambda captures the group object itself, so when HandleStickerTrigger later
				// replaces group.List the subscription still works on the current list.
				group.SubscriptionToken = BKEventService.SubscribeHandlerGroup(group.Key, trigger => HandleStickerTrigger(trigger, group));
			}
		}
		
		public void SubscribePacksToDefaultEvents(List<StickerPack> packs)
		{
			if (packs.IsNullOrEmpty() || _defaultGroup == null)
			{
				return;
			}
			PrewarmBundles(packs);
			_defaultGroup.List.AddRange(packs);
			// PackRewardReceived is published on every call, even when the default group is
			// already subscribed.
			BKEventService.PublishEvent(BKEventType.PackRewardReceived);
			if (!_defaultGroup.SubscriptionToken.HasValue)
			{
				_defaultGroup.SubscriptionToken = BKEventService.SubscribeHandlerGroup(_defaultGroup.Key, trigger => HandleStickerTrigger(trigger, _defaultGroup));
			}
		}

		private void HandleStickerResponse(BaseServerResponse baseResponse)
		{
			// Only packs with at least one sticker id are kept; a response whose packs all lack
			// ids is ignored entirely.
			if (baseResponse == null || baseResponse.Stickers.IsNullOrEmpty())
			{
				return;
			}

			List<StickerPack> possibleCollectibles = baseResponse.Stickers.Where(pack => !pack.StickerIds.IsNullOrEmpty()).ToList();

			if (possibleCollectibles.IsNullOrEmpty())
			{
				return;
			}

			// Prewarming happens before the gatcha and promotional check, so those responses still
			// load bundles even though their packs are not queued here.
			PrewarmBundles(possibleCollectibles);
			
			//Quickfix, to avoid attaching ResponseReceived event to buygatcha server response -> this can lead to having AddHandlerGroup once while having multiple "packs"
			if (baseResponse is ServerResponseBuyGatcha || baseResponse is BoardKings.GUI.Popup.Communication.ServerResponsePromotionalPopups) { return; }
			
			// Example: a ServerResponseSpinMissionWheel goes to the StickerPackWhenMissionQuestWon
			// group, keyed on TriggerStickerPackMissionQuestWon. An unlisted response type goes to
			// the default group, keyed on StickerHandOutPoints.
			Type responseType = baseResponse.GetType();
			PacksResponseGroup group = GetGroupByResponseType(responseType);
			group.List.AddRange(possibleCollectibles);
			
			//Quickfix, to make sure the packs we add to the book are "new".
			StickerBookUpdater.AddPacks(possibleCollectibles);
			
			BKEventService.PublishEvent(BKEventType.PackRewardReceived);
			// Only the first batch subscribes; later batches join the same list and are released
			// through that one subscription.
			if (!group.SubscriptionToken.HasValue)
			{
				group.SubscriptionToken = BKEventService.SubscribeHandlerGroup(group.Key, trigger => HandleStickerTrigger(trigger, group));
			}
		}
		
		private void PrewarmBundles(List<StickerPack> packs)
		{
			// Nothing is prewarmed while the book is hidden or inactive.
			if (StickerBookService.IsStickerBookHidden || !StickerBookService.IsStickerBookActive)
			{
				return;
			}

			// we can prewarm the active book

			string activeAlbumId = StickerBookService.ActiveAlbumId;
			if(!activeAlbumId.IsNullOrEmpty() && !StickerBookModel.Map.GetAlbumById(activeAlbumId).IsHidden)
			{
				StickerProvider.PrewarmAlbumBundle(activeAlbumId);
			}		
			
			// then we can prewarm all the packs
			foreach (StickerPack pack in packs)
			{
				foreach (string packStickerId in pack.StickerIds)
				{
					// Stickers with no known album, or whose album is hidden, are skipped.
					if (StickerBookModel.Map.GetAlbumOfASticker(packStickerId) != null)
					{
						bool isStickerVisible = !StickerBookModel.Map.GetAlbumOfASticker(packStickerId).IsHidden;
						
						if (isStickerVisible)
						{
							StickerProvider.PrewarmStickerBundle(packStickerId);
						}
					}
				}
			}
		}

		private void HandleStickerTrigger(BKEventType triggerEvent, PacksResponseGroup group)
		{
			// A callback that arrives after the group was unsubscribed is logged and ignored.
			if (!group.SubscriptionToken.HasValue)
			{
				BKLogginService.Log(CALLBACK_ERROR, LogLevelType.Error, triggerEvent);
				return;
			}

			try
			{
				bool isPacksAvailable = PlayerEngagementService.CanOpenStickerPacks;
				if (!isPacksAvailable)
				{
					// When packs cannot be opened, the default group keeps its packs and its
					// subscription, so it tries again on its next trigger event.
					if (group.Equals(_defaultGroup))
					{
						return;
					}

					// If we cant release the cards now, we gonna wait seomething else.
					_defaultGroup.List.AddRange(group.List);
					if (!_defaultGroup.SubscriptionToken.HasValue)
					{
						_defaultGroup.SubscriptionToken = BKEventService.SubscribeHandlerGroup(_defaultGroup.Key, trigger => HandleStickerTrigger(trigger, _defaultGroup));
					}
				}
				else
				{
					StickerRewardEventContext context = new StickerRewardEventContext()
					{
						PacksToOpen = group.List,
						ShowPromotionsAfterRewards = triggerEvent == BKEventType.TriggerStickerPackPromotion
					};
					StickerPacksRewardSignal.Dispatch(context);
				}
			}
			catch (Exception exception)
			{
				BKLogginService.Log(OPENINING_STICKERS_EXCEPTION, LogLevelType.Exception, triggerEvent, exception);
			}

			// Runs after a dispatch, after parking and after a caught exception, so a failed
			// dispatch drops the group's packs. The reward context keeps the old list, so
			// replacing it here rather than clearing it leaves the packs intact for the reward
			// flow.
			group.List = new List<StickerPack>(DEFAULT_STICKER_PACKS_CAPACITY);
			BKEventService.RemoveHandlerGroup(group.Key, group.SubscriptionToken.Value);
			group.SubscriptionToken = null;
		}

		private PacksResponseGroup GetGroupByResponseType(Type type)
		{
			if (_groups.ContainsKey(type))
				return _groups[type];
			
			return _defaultGroup;
		}

	}

	/// <summary>
	/// State for one pack source: Key is the event list it waits on, List holds the pending packs,
	/// and SubscriptionToken has a value while the group is subscribed to Key.
	/// </summary>
	public class PacksResponseGroup
	{
		public ReadOnlyCollection<BKEventType> Key;
		public List<StickerPack> List;
		public int? SubscriptionToken;
	}
}
