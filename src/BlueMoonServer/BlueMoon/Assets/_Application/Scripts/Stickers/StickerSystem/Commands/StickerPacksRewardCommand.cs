/*
 * Plays back the rewards in a StickerRewardEventContext as a queue of promise jobs that run one at
 * a time. The queue is built in a fixed order. First come pack openings, each followed by the sets
 * it completed and then the albums those sets completed. Explicitly listed sets and albums come
 * last. Each job's Finally starts the next, so a rejected claim does not stop the chain. A player
 * engagement token is held for the whole run. At the end the token is released, a promotion or an
 * event follows, the sticker state change is triggered and the command is released. When the book
 * is hidden, prizes are still claimed from the server but no panels open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Analytics.Events.StickerBook;
using BoardKings.Analytics;
using BoardKings.Analytics.Events.StickerBook;
using BoardKings.Economy;
using BoardKings.GUI.StickerBook.AnalyticsHelpers;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.GUI.StickerBook.Signals;
using BoardKings.Landmarks;
using BoardKings.Promotion;
using BoardKings.Services;
using BoardKings.StickerSystem.Communication;
using BoardKings.StickerSystem.Services;
using BoardKings.Types;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using RSG;
using strange.extensions.command.impl;

namespace BoardKings.StickerSystem
{
	public class StickerPacksRewardCommand : Command
	{
        /// <summary>
        /// Wrapping each step in a delegate delays the server call or panel until the job is
        /// dequeued, so steps never overlap.
        /// </summary>
        private delegate IPromise PromiseJob();
        
        /// <summary>
        /// Passed to DelayedPromise after a pack panel exits, adding a short pause before the next
        /// job starts.
        /// </summary>
        private const float JOB_WAIT = 0.1f;

        private Queue<PromiseJob> _jobQueue;
        /// <summary>
        /// The pending lists are shared by all three queue builders, so a set or album reached from
        /// a pack and also listed explicitly is queued only once.
        /// </summary>
        private List<StickerSetViewModel> _pendingSets;
        private List<StickerAlbumViewModel> _pendingAlbums;
        /// <summary>
        /// Read once in Execute, so every job in this run uses the same hidden state even if the
        /// service changes meanwhile.
        /// </summary>
        private bool _isHidden;
        private string _engagementToken;

        [Inject]
        public StickerRewardEventContext Context { get; private set; }

        [Inject]
        public IStickerBookModel StickerBookModel { get; private set; }
        
        [Inject]
        public IStickerBookService StickerBookService { get; private set; }

        [Inject]
        public OpenUIPanelSignal OpenUISignal { get; private set; }

        [Inject]
        public ICollectiblesServerMediatorService CollectiblesServerMediatorService { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public IBKEventService BKEventService { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }

        [Inject]
        public IPromotionManager PromotionManager { get; private set; }

        [Inject]
        public IStickerBookUpdater StickerBookUpdater { get; private set; }

        public override void Execute()
        {
            _isHidden = StickerBookService.IsStickerBookHidden;
            Retain();

            // The whole queue is built before any job runs, so the viability checks see each set's
            // and album's prize state from before this run.
            CalculateRewardQueue();
            _engagementToken = PlayerEngagementService.RetainEngagement();
            PerformRewardStepRecursive();
        }

        private void CalculateRewardQueue()
        {
            _jobQueue = new Queue<PromiseJob>();
            _pendingSets = new List<StickerSetViewModel>();
            _pendingAlbums = new List<StickerAlbumViewModel>();

            // The order of these three calls sets the playback order: packs with their sets and
            // albums first, then explicit sets, then explicit albums.
            if (!Context.PacksToOpen.IsNullOrEmpty())
                AddPacksToRewardQueue();

            if (!Context.SetsCompletedToClaim.IsNullOrEmpty())
                AddSetsToRewardQueue();
            
            if (!Context.AlbumsCompletedToClaim.IsNullOrEmpty())
                AddAlbumsToRewardQueue();
        }

        private void AddPacksToRewardQueue()
        {
            foreach (StickerPack pack in Context.PacksToOpen)
            {
                PromiseJob packJob = () => PerformStickerPackRewardStep(pack);
                _jobQueue.Enqueue(packJob);
                
                // GetSetsCompleted also adds each set it returns to _pendingSets, which keeps a
                // later pack or the explicit set list from queuing it again.
                List<StickerSetViewModel> setsCompleted = GetSetsCompleted(pack);
                if (setsCompleted.IsNullOrEmpty())
                    continue;

                // All set jobs for a pack are queued before its album jobs. Example: a pack
                // completing sets S1 and S2 of album A queues Pack, S1, S2, A.
                foreach (StickerSetViewModel set in setsCompleted)
                {
                    PromiseJob setJob = () => PerformSetCompleteStep(set);
                    _jobQueue.Enqueue(setJob);
                }

                foreach (StickerSetViewModel set in setsCompleted)
                {
                    // Album completion is checked once per completed set; two sets of the same
                    // album give one album job, because _pendingAlbums already holds it.
                    StickerAlbumViewModel album = StickerBookModel.Map.GetAlbumOfASet(set);
                    if (IsAlbumCompleteViable(album))
                    {
                        _pendingAlbums.Add(album);
                        PromiseJob albumJob = () => PerformAlbumCompleteStep(album);
                        _jobQueue.Enqueue(albumJob);
                    }
                }
            }
        }

        private void AddSetsToRewardQueue()
        {
            // A set already queued through a pack fails IsSetCompleteViable here, because it is in
            // _pendingSets.
            foreach (StickerSetViewModel set in Context.SetsCompletedToClaim)
            {
                if (IsSetCompleteViable(set))
                {
                    _pendingSets.Add(set);
                    PromiseJob setJob = () => PerformSetCompleteStep(set);
                    _jobQueue.Enqueue(setJob);
                }
            }
        }        
        
        private void AddAlbumsToRewardQueue()
        {
            foreach (StickerAlbumViewModel album in Context.AlbumsCompletedToClaim)
            {
                if (IsAlbumCompleteViable(album))
                {
                    _pendingAlbums.Add(album);
                    PromiseJob albumJob = () => PerformAlbumCompleteStep(album);
                    _jobQueue.Enqueue(albumJob);
                }
            }
        }        

        private List<StickerSetViewModel> GetSetsCompleted(StickerPack pack)
        {
            List<StickerSetViewModel> setsCompleted = new List<StickerSetViewModel>();
            // Each sticker id maps to its set; several stickers from one set add that set once,
            // because it joins _pendingSets on first match.
            foreach (string id in pack.StickerIds)
            {
                StickerSetViewModel set = StickerBookModel.Map.GetSetOfASticker(id);
                if (IsSetCompleteViable(set))
                {
                    setsCompleted.Add(set);
                    _pendingSets.Add(set);
                }
            }
            return setsCompleted;
        }

        private bool IsSetCompleteViable(StickerSetViewModel set)
        {
            // A set qualifies only if it is complete, not yet queued, its prize is Unspecified or
            // Pending, and it has a non-zero prize; a set with a zero prize gets no claim job.
            if (set.IsComplete && !_pendingSets.Contains(set) &&
                (set.Definition.PrizeState == StickerPrizeStateType.Unspecified || 
                 set.Definition.PrizeState == StickerPrizeStateType.Pending) &&
                !set.Definition.SetPrizeResources.IsZero)
                return true;

            return false;
        }
        
        private bool IsAlbumCompleteViable(StickerAlbumViewModel album)
        {
            if (album.IsComplete && !_pendingAlbums.Contains(album) &&
                (album.Definition.PrizeState == StickerPrizeStateType.Unspecified || 
                 album.Definition.PrizeState == StickerPrizeStateType.Pending) &&
                (!album.Definition.AlbumPrizeResources.IsZero || album.Definition.AlbumPrizeLandmarkId != null))
                return true;

            return false;
        }

        /// <summary>
        /// Each call dequeues one job and registers itself in that job's Finally, so the next job
        /// starts after the previous one resolves or rejects. An empty queue runs the closing steps
        /// once.
        /// </summary>
        private void PerformRewardStepRecursive()
        {
            if (_jobQueue.IsNullOrEmpty())
            {
                PlayerEngagementService.ReleaseEngagement(_engagementToken);
                
                // A promotion is shown or AllPackRewardsShown is published, never both.
                if (Context.ShowPromotionsAfterRewards)
                {
                    PromotionManager.ShowNextPromotion(PromotionTriggerByType.Intro);
                }
                else {
                    BKEventService.PublishEvent(BKEventType.AllPackRewardsShown);
                }
                
                StickerBookUpdater.TriggerNewStickersStateChange();
                // Release comes last so the command stays alive until every closing step has run.
                Release();
                return;
            }

            PromiseJob job = _jobQueue.Dequeue();
            job().Finally(PerformRewardStepRecursive);
        }

        private IPromise PerformStickerPackRewardStep(StickerPack pack)
        {
            // When hidden, the pack job resolves at once; no panel opens and no pack analytics are
            // sent.
            if (_isHidden) return Promise.Resolved();

            // The panel receives this promise in its context, and the job ends only after the
            // panel resolves it and the JOB_WAIT delay passes.
            Promise uiExit = new Promise();
            OpenUISignal.Dispatch(UIPanelType.StickerRewardUI,
                new StickerPackRewardContext
                {
                    StickerPack = pack,
                    ExitPromise = uiExit
                });
            SendPackOpenedEvent(pack);
            return uiExit.Then(() => DelayedDispatcher.DelayedPromise(JOB_WAIT));
        }

        /// <summary>
        /// Claims the set prize with a null album id. Visual resource updates are locked before the
        /// server call. On success the set is marked Claimed, so a later viability check rejects
        /// it. When hidden the job resolves at once; otherwise resources are applied and the
        /// completion panel gets the promise as its ExitPromise. On failure the lock is cleared and
        /// the promise is rejected; the chain still continues.
        /// </summary>
        private IPromise PerformSetCompleteStep(StickerSetViewModel set)
        {
            Promise promise = new Promise();
            ResourcesModel.LockVisualUpdate = true;
            CollectiblesServerMediatorService.StickerBookClaimPrize(null, set.Definition.SetId)
                .Then(response =>
                {
                    set.Definition.PrizeState = StickerPrizeStateType.Claimed;
                    SendSetCompleteAnalyticsEvent(set, response);

                    if (_isHidden)
                    {
                        promise.Resolve();
                        ResourcesModel.LockVisualUpdate = false;
                    }
                    else
                    {
                        ResourcesModel.UpdateResourceModel(response.GainedResources);
                        OpenUISignal.Dispatch(UIPanelType.StickerSetCompletedUI,
                            new StickerSetCompleteUIContext
                            {
                                SetId = set.Definition.SetId,
                                ExitPromise = promise,
                                GainedResources = response.GainedResources
                            });
                    }

                    return;
                })
                .Catch(ex =>
                {
                    ResourcesModel.LockVisualUpdate = false;
                    promise.Reject(ex);
                    return;
                });

            return promise;
        }
        
        /// <summary>
        /// Same flow as the set step, but it claims by album id with a null set id. A gained
        /// landmark is marked owned before the panel opens, and its id is passed to the panel as a
        /// nullable int.
        /// </summary>
        private IPromise PerformAlbumCompleteStep(StickerAlbumViewModel album)
        {
            Promise promise = new Promise();
            ResourcesModel.LockVisualUpdate = true;
            CollectiblesServerMediatorService.StickerBookClaimPrize(album.Definition.AlbumId, null)
                .Then(response =>
                {
                    album.Definition.PrizeState = StickerPrizeStateType.Claimed;
                    SendAlbumCompleteAnalyticsEvent(album, response);

                    if (_isHidden)
                    {
                        promise.Resolve();
                        ResourcesModel.LockVisualUpdate = false;
                    }
                    else
                    {
                        ResourcesModel.UpdateResourceModel(response.GainedResources);

                        if (response.GainedLandmark != null)
                        {
                            LandmarkService.SetLandmarkAsOwned(response.GainedLandmark);
                        }
                        OpenUISignal.Dispatch(UIPanelType.StickerAlbumCompletedUI,
                            new StickerAlbumCompleteUIContext
                            {
                                AlbumId = album.Definition.AlbumId,
                                ExitPromise = promise,
                                GainedResources = response.GainedResources,
                                GainedLandmarkId = response.GainedLandmark == null ? null : (int?)response.GainedLandmark.Id
                            });
                    }

                    return;
                })
                .Catch(ex =>
                {
                    ResourcesModel.LockVisualUpdate = false;
                    promise.Reject(ex);
                    return;
                });

            return promise;
        }

        private void SendSetCompleteAnalyticsEvent(StickerSetViewModel set, ServerResponseCollectiblesClaimPrize response)
        {
            BKAnalyticsSetCompleteEvent analytics = new BKAnalyticsSetCompleteEvent
            {
                SetID = set.Definition.SetId, AlbumID = StickerBookModel.Map.GetAlbumOfASet(set.Definition.SetId).Definition.AlbumId
            };
            AddPrizeTypeAmountToAnalyticsEvent(response, analytics);
            BKAnalyticsManager.SendSessionEvent(analytics, false);
        }

        private void SendPackOpenedEvent(StickerPack pack)
        {
            // packTitle is null when there is no active album.
            string packTitle = StickerBookService.ActiveAlbum != null ? StickerBookService.ActiveAlbum.AlbumDisplayName : null;
            List<StickerDefinition> stickerDefinitionsOpened = StickerBookModel.Map
                .GetStickersByIds(pack.StickerIds)
                .Select(sticker => sticker.Definition)
                .ToList();

            BKAnalyticsStickerPackEvent analytics = BKAnalyticsStickerPackEvent.FromPack(pack, stickerDefinitionsOpened, packTitle, _isHidden);
            BKAnalyticsManager.SendSessionEvent(analytics, false);
        }

        private void SendAlbumCompleteAnalyticsEvent(StickerAlbumViewModel album, ServerResponseCollectiblesClaimPrize response)
        {
            BKAnalyticsAlbumCompleteEvent analytics = new BKAnalyticsAlbumCompleteEvent
            {
                AlbumID = album.Definition.AlbumId
            };

            AddPrizeTypeAmountToAnalyticsEvent(response, analytics);
            BKAnalyticsManager.SendSessionEvent(analytics, false);
        }
        
        private static void AddPrizeTypeAmountToAnalyticsEvent(ServerResponseCollectiblesClaimPrize response,
            BaseBKAnalyticsStickersCompleteEvent analyticsEvent)
        {
            // With a non-zero gain, the dictionary maps Rolls to Energy, Gems to PremiumCurrency
            // and Coins to Keys. A zero gain sets PrizeTypeAmount to null instead of an empty
            // dictionary.
            if (!response.GainedResources.IsZero)
            {
                analyticsEvent.PrizeTypeAmount = new Dictionary<string, long>();
                analyticsEvent.PrizeTypeAmount[StickerBookPrizesType.Rolls.ToString()] = response.GainedResources.Energy;
                analyticsEvent.PrizeTypeAmount[StickerBookPrizesType.Gems.ToString()] = response.GainedResources.PremiumCurrency;
                analyticsEvent.PrizeTypeAmount[StickerBookPrizesType.Coins.ToString()] = response.GainedResources.Keys;
            }
            else
            {
                analyticsEvent.PrizeTypeAmount = null;
            }
        }
	}
}
