/*
 * Connects game signals to QuestBunniesManagerView, deciding when the mayor, new mayor, police
 * chief and storyteller bunnies are created, shown, hidden or removed. It also tells the view
 * where each bunny spawns and where it stands. Board creation and the end of the open-box flow run
 * the main path: HandleMayor picks a mayor or new mayor, the storyteller appears if the sticker
 * book allows, and the police refresh offer is scheduled. A coroutine later hides and expires that
 * offer. Default BunnyParameters are built lazily per type and cached. The new mayor's
 * lifecycle-end callback swaps it for a regular mayor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Board.Services;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Cutscenes;
using BoardKings.Cutscenes.Action;
using BoardKings.DependencyBunnies;
using BoardKings.DependencyBunnies.Signals;
using BoardKings.FeatureBunnies;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.Signals;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using BoardKings.Layouts;
using BoardKings.LayoutTransition;
using BoardKings.LayoutTransition.Data;
using BoardKings.LayoutTransition.Signals;
using BoardKings.LoginSettings;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Police;
using BoardKings.Police.Signals;
using BoardKings.Quests;
using BoardKings.StickerSystem.Services;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;
using BunnyParameters = BoardKings.QuestBunnies.QuestBunniesManagerView.BunnyParameters;


namespace BoardKings.QuestBunnies
{
    public class QuestBunniesManagerMediator : Mediator, IQuestBunnyLocationProvider, IQuestBunniesDisplayer
    {
        /// <summary>
        /// Set when CreateNewMayor spawns a new mayor and cleared only in OnNewMayorDone. While it
        /// is set, further CreateNewMayor calls do nothing, so at most one new mayor exists at a
        /// time.
        /// </summary>
        private                       bool                  _newMayorOnBoard;

        [Inject] public QuestBunniesManagerView                   MediatedView                        { get; private set; }
        [Inject] public IBoardModel                               BoardModel                          { get; private set; }
        [Inject] public IPlayerModel                              PlayerModel                         { get; private set; }
        [Inject] public ILoginSettingsModel                       LoginSettingsModel                  { get; private set; }
        [Inject] public IBKAnalyticsManager                       AnalyticsManager                    { get; private set; }
        [Inject] public IDelayedDispatcher                        DelayedDispatcher                   { get; private set; }
        [Inject] public ILocalPlayerPoliceModel                   PoliceModel                         { get; private set; }

        [Inject] public ITransitionSequenceService TransitionSequenceService { get; private set; }        
        [Inject] public ILayoutProvider                           LayoutProvider                      { get; private set; }
        [Inject] public IQuestModel                               QuestModel                          { get; private set; }
        /// <summary>
        /// Same service type as TransitionSequenceService; this property is used only to read
        /// transition data in CreateNewMayor.
        /// </summary>
        [Inject] public ITransitionSequenceService                TransitionServer                    { get; private set; }
        [Inject] public ILayoutQuestService                       LayoutQuestService                  { get; private set; }
        [Inject] public IDisplayManager                           DisplayManager                      { get; private set; }
        [Inject] public IStickerBookService                       StickerBookService                  { get; private set; }

        [Inject] public BoardCreationFinishedSignal               BoardCreationFinished               { get; private set; }
        [Inject] public ApplyingNewBoardSignal                    ApplyingNewBoardSignal              { get; private set; }
        [Inject] public PoliceRefreshOfferSettingsChangedSignal   PoliceRefreshOfferSettingsChangedSignal { get; private set; }
        [Inject] public TransitionHasBegunSignal                  TransitionHasBegunSignal            { get; private set; }
        [Inject] public TransitionHasEndedSignal                  TransitionHasEndedSignal            { get; private set; }
        [Inject] public StartMayorChatSignal                      StartMayorChatSignal                { get; private set; }
        [Inject] public MayorChatEndedSignal                      MayorChatEndedSignal                { get; private set; }
        [Inject] public InstantLoginCompletedSignal               InstantLoginCompletedSignal         { get; private set; }
        [Inject] public ShowGatchaSignal                          ShowGatchaSignal                         { get; private set; }
        [Inject] public GatchaFullyHiddenSignal                   GatchaFullyHiddenSignal                  { get; private set; }

        #region Mediator lifecycle
        //=======================================

        public override void OnRegister()
        {
            // OnBoardCreationFinished runs both after board creation and when the open-box flow
            // ends, so the bunnies removed at open-box start are rebuilt.
            BoardCreationFinished.AddListener(OnBoardCreationFinished);
            PoliceRefreshOfferSettingsChangedSignal.AddListener(OnPoliceRefreshOfferSettingsChanged);
            ApplyingNewBoardSignal.AddListener(OnNewBoardApplied);
            TransitionSequenceService.OpenBoxFlowStartedSignal.AddListener(DestroyAllBunnies);
            TransitionHasBegunSignal.AddListener(OnTransitionStart);
            TransitionSequenceService.OpenBoxFlowEndedSignal.AddListener(OnBoardCreationFinished);
            // The storyteller is requested from two sources; ShowStorytellerBunny re-checks its
            // own conditions on every call.
            StickerBookService.ShowStoryteller.AddListener(ShowStorytellerBunny);
            TransitionHasEndedSignal.AddListener(ShowStorytellerBunny);
            ShowGatchaSignal.AddListener(HideAllBunnies);
            GatchaFullyHiddenSignal.AddListener(ShowAllBunnies);
            DisplayManager.RegisterDisplayer<IQuestBunniesDisplayer>(this);

            base.OnRegister();
        }

        public override void OnRemove()
        {
            // Each signal listener added in OnRegister is removed here.
            BoardCreationFinished.RemoveListener(OnBoardCreationFinished);
            PoliceRefreshOfferSettingsChangedSignal.RemoveListener(OnPoliceRefreshOfferSettingsChanged);
            ApplyingNewBoardSignal.RemoveListener(OnNewBoardApplied);
            TransitionSequenceService.OpenBoxFlowStartedSignal.RemoveListener(DestroyAllBunnies);
            TransitionHasBegunSignal.RemoveListener(OnTransitionStart);
            TransitionSequenceService.OpenBoxFlowEndedSignal.RemoveListener(OnBoardCreationFinished);
            StickerBookService.ShowStoryteller.RemoveListener(ShowStorytellerBunny);
            TransitionHasEndedSignal.RemoveListener(ShowStorytellerBunny);
            ShowGatchaSignal.RemoveListener(HideAllBunnies);
            GatchaFullyHiddenSignal.RemoveListener(ShowAllBunnies);


            base.OnRemove();
        }
        //=======================================
        #endregion Mediator lifecycle

        #region Bunnies mediation

        private void DestroyAllBunnies()
        {
            // Only these three types are removed; a new mayor and the _newMayorOnBoard flag are
            // left as they are.
            MediatedView.RemoveBunny(QuestBunnyType.Mayor);
            MediatedView.RemoveBunny(QuestBunnyType.PoliceChief);
            MediatedView.RemoveBunny(QuestBunnyType.Storyteller);
        }

        /// <summary>
        /// A new mayor is routed through CreateNewMayor so the single-instance flag and the layout
        /// lookup still apply. It is placed at the given point because both position and rotation
        /// are supplied.
        /// </summary>
        public void SpawnBunnyAtLocation(QuestBunnyType bunnyType, Vector3 position, Quaternion rotation)
        {
            BunnyParameters bunnyParameters = GetDefaultBunnyParameters(bunnyType);
            if (bunnyType == QuestBunnyType.NewMayor)
            {
                CreateNewMayor(bunnyParameters, position, rotation);
            }
            else
            {
                MediatedView.SpawnBunnyAtPoint(bunnyType, this, bunnyParameters, position, rotation);
            }
        }

        public void ShowHideBunny(QuestBunnyType bunnyType, bool show)
        {
            BunnyParameters bunnyParameters      = GetDefaultBunnyParameters(bunnyType);

            // The caller's show flag applies to the context the player is in, while the other
            // context keeps the type's default. Example for the storyteller with show false: on
            // the player's own board, the board is false and mingle is false (default); on another
            // board, the board is true (default) and mingle is false.
            bool            involvedPlayersBoard = BoardModel.IsOwnBoard;
            bool            showOnBoard          = involvedPlayersBoard ? show : bunnyParameters.ShowOnBoard;
            bool            showInMingle         = !involvedPlayersBoard ? show : bunnyParameters.ShowInMingle;

            MediatedView.SetBunnyShowHide(bunnyType, showOnBoard, showInMingle, involvedPlayersBoard);
        }

        public void StopBunnyMovement(QuestBunnyType bunnyType)
        {
            MediatedView.StopBunnyMovement(bunnyType);
        }

        public IPromise MoveBunnyToLocation(QuestBunnyType bunnyType, UnityEngine.Vector3 moveLocation, Quaternion rotation, Vector3? startPoint = null)
        {
            return MediatedView.MoveBunnyToLocation(bunnyType, moveLocation, rotation, startPoint);
        }

        public IPromise MoveBunnyToBunny(QuestBunnyType bunnyType, QuestBunnyType toBunnyType, Vector3 bunnyDirection, float distance, Vector3? startPoint = null)
        {
            return MediatedView.MoveBunnyToBunny(bunnyType, toBunnyType, bunnyDirection, distance, startPoint);
        }

        public IPromise JumpBunnyToLocation(QuestBunnyType bunnyType, Vector3 jumpLocation, Quaternion rotation, float? jumpDuration = null, Vector3? startPoint = null)
        {
            return MediatedView.JumpBunnyToLocation(bunnyType, jumpLocation, rotation, jumpDuration, startPoint);
        }

        public IPromise JumpBunnyToBunny(QuestBunnyType bunnyType, QuestBunnyType toBunnyType, Vector3 bunnyDirection, float distance, float? jumpDuration = null, Vector3? startPoint = null)
        {
            return MediatedView.JumpBunnyToBunny(bunnyType, toBunnyType, bunnyDirection, distance, jumpDuration, startPoint);
        }

        /// <summary>
        /// Resolves at once when the view has no transform for this type. Otherwise it resolves on
        /// the next MayorChatEndedSignal, whatever bunny type is asked for.
        /// </summary>
        public IPromise BunnyTalk(QuestBunnyType bunnyType, MayorChatType mayorChatType)
        {
            Transform bunnyTransform = MediatedView.GetBunnyTransform(bunnyType);
            if (bunnyTransform == null) return Promise.Resolved();

            Promise promise = new Promise();
            // Subscribed before dispatching, so a chat that ends during Dispatch still resolves
            // the promise.
            MayorChatEndedSignal.AddOnce(() =>
            {
                promise.Resolve();
            });
            
            StartMayorChatSignal.Dispatch( new StartMayorChatSignalContext()
                                           {
                                               NewMayorTransform = bunnyTransform,
                                               MayorChatType     = mayorChatType
                                           } );

            return promise;
        }

        public Transform GetBunnyTransform(QuestBunnyType bunnyType)
        {
            return MediatedView.GetBunnyTransform(bunnyType);
        }

        public void AnimateBunny(QuestBunnyType bunnyType, BunnyAnimationType animationType)
        {
            MediatedView.AnimateBunny(bunnyType, animationType);
        }

        public IFeatureBunny GetFeatureBunny(QuestBunnyType bunnyType)
        {
            return MediatedView.GetFeatureBunny(bunnyType);
        }
        
        /// <summary>
        /// The source is ignored; all bunnies hide when the gatcha is shown and reappear when it is
        /// fully hidden.
        /// </summary>
        private void HideAllBunnies(OpenVendingMachineSourceType source)
        {
            ShowHideAllBunnies(false);
        }

        private void ShowAllBunnies(bool irrelevantBool)
        {
            ShowHideAllBunnies(true);
        }

        private void ShowHideAllBunnies(bool show)
        {
            // Goes through every QuestBunnyType value and calls ShowHideBunny on each one.
            IEnumerable<QuestBunnyType> allBunnies = BKEnumUTils.GetValues<QuestBunnyType>();
            foreach (var bunny in allBunnies)
            {
                ShowHideBunny(bunny, show);
            }
        }

        private void OnBoardCreationFinished()
        {            
            // Runs in order: the mayor first, then the storyteller, then the police offer is
            // scheduled after the TimeFromSessionStartSeconds setting.
            HandleMayor();
            ShowStorytellerBunny();
            int displayPoliceDelay = LoginSettingsModel.LoginSettings.PoliceRefreshOfferSettings.TimeFromSessionStartSeconds;
            DelayedDispatcher.Dispatch(StartPoliceRefreshOffer, displayPoliceDelay);
        }

        private void StartPoliceRefreshOffer()
        {
            // The offer is checked when the delay ends, not when it was scheduled. If it passes,
            // the chief is created, analytics are sent and the hide countdown starts.
            if (ShouldDisplayPoliceRefreshOffer(PoliceModel.PoliceRefreshOfferPrice))
            {
                CreatePoliceChief();
                SendPoliceRefreshOfferSuggestedAnalytics();

                StartCoroutine(HidePoliceRefreshOfferWhenTimeEnds());
            }
        }
        
        private void OnTransitionStart()
        {
            // SetCurrentMayor gets _newMayorBunny as it is right now, from the last completed
            // layout lookup. The asset callback in CreateNewMayor sets the current mayor again
            // when the player is in transition.
            CreateNewMayor(GetDefaultBunnyParameters(QuestBunnyType.NewMayor));
            MediatedView.SetCurrentMayor(_newMayorBunny);
        }
        
        private void CreateNewMayor(BunnyParameters bunnyParameters, Vector3? location = null, Quaternion? rotation = null)
        {
            if (_newMayorOnBoard)
            {
                return;
            }

            _newMayorOnBoard = true;

            // The bunny spawns at an explicit point only when both location and rotation are
            // given; otherwise it uses the view's default behavior.
            if (location.HasValue && rotation.HasValue)
            {
                MediatedView.SpawnBunnyAtPoint(QuestBunnyType.NewMayor, this, bunnyParameters, location.Value, rotation.Value);
            }
            else
            {
                MediatedView.CreateBunnyWithDefaultBehavior(QuestBunnyType.NewMayor, this, bunnyParameters, BoardModel.IsOwnBoard);
            }
            
            // The next layout is the transition's target while the player is in transition.
            // Otherwise, and also when the transition data is null or has no target, it is the
            // layout after the current one.
            string nextLayout = null;
            if (PlayerModel.IsInTransition)
            {
                TransitionPersistentData transitionData = TransitionServer.GetTransitionData();
                nextLayout = transitionData?.LayoutToTransitionTo;
            }

            nextLayout = nextLayout ?? LayoutProvider.GetNextLayout(BoardModel.LayoutId);

            if (nextLayout != null)
            {
                LayoutProvider.GetAsset(nextLayout)
                    .Then((layoutConfig) =>
                {
                    // The loaded layout's mayor prefab becomes the new mayor, and also the current
                    // mayor during a transition.
                    _newMayorBunny = layoutConfig.MayorBunny;
                    MediatedView.SetNewMayor(_newMayorBunny);
                    if (PlayerModel.IsInTransition)
                    {
                        MediatedView.SetCurrentMayor(_newMayorBunny);
                    }
                });
            }
        }

        private void OnNewMayorDone()
        {
            // The cached defaults are cloned so that setting StartAtPosition does not change the
            // shared mayor parameters.
            BunnyParameters bunnyParameters = GetDefaultBunnyParameters(QuestBunnyType.Mayor).Clone();
            bunnyParameters.StartAtPosition = true;
            MediatedView.CreateBunnyWithDefaultBehavior(QuestBunnyType.Mayor, this, bunnyParameters, BoardModel.IsOwnBoard, true);
            // The regular mayor is created before the new mayor is removed. Clearing the flag then
            // lets a later CreateNewMayor spawn another new mayor.
            MediatedView.RemoveBunny(QuestBunnyType.NewMayor);
            _newMayorOnBoard = false;
        }

        private void CreatePoliceChief()
        {
            MediatedView.CreateBunnyWithDefaultBehavior(QuestBunnyType.PoliceChief, this, GetDefaultBunnyParameters(QuestBunnyType.PoliceChief), BoardModel.IsOwnBoard);
        }
        
        private void SendPoliceRefreshOfferSuggestedAnalytics()
        {
            BKAnalyticsEventPoliceRefreshSuggested analyticsEventPoliceRefreshSuggested = new BKAnalyticsEventPoliceRefreshSuggested();

            // Counts black-risk tiles that hold a cop, and non-black tiles without a cop.
            int policeOnBlackCount = BoardModel.PathTiles.Count(tile => tile.PathTile.RiskType == TileRiskType.Black && tile.PathTile.HasCop);
            int regularCount = BoardModel.PathTiles.Count(tile => tile.PathTile.RiskType != TileRiskType.Black && !tile.PathTile.HasCop);

            // A count of zero is sent as null instead of 0.
            analyticsEventPoliceRefreshSuggested.PoliceOnRegular = policeOnBlackCount == 0 ? (int?)null : policeOnBlackCount;
            analyticsEventPoliceRefreshSuggested.TilesAtRisk     = regularCount == 0 ? (int?)null : regularCount;
            analyticsEventPoliceRefreshSuggested.PriceGems       = PoliceModel.PoliceRefreshOfferPrice;

            AnalyticsManager.SendSessionEvent(analyticsEventPoliceRefreshSuggested);
        }

        private IEnumerator HidePoliceRefreshOfferWhenTimeEnds()
        {
            // WaitForSeconds counts scaled game time. After it, the view hides the offer and the
            // price is expired.
            int secondsToHideOffer = LoginSettingsModel.LoginSettings.PoliceRefreshOfferSettings.TimeToPoliceOfferDisappearSeconds;
            yield return new WaitForSeconds(secondsToHideOffer);

            MediatedView.HidePoliceRefreshOffer();

            ExpirePoliceRefreshOffer();
        }

        private void ExpirePoliceRefreshOffer()
        {
            // -1 marks the offer as expired because ShouldDisplayPoliceRefreshOffer rejects any
            // negative price.
            PoliceModel.PoliceRefreshOfferPrice = -1;
        }

        /// <summary>
        /// Needs layout anchors, a PoliceChief anchor and a price that has a value and is not
        /// negative. Examples: null gives false, -1 gives false, 0 gives true.
        /// </summary>
        private bool ShouldDisplayPoliceRefreshOffer(int? policeRefreshPrice)
        {
            if (BoardModel.DefinitionLayout.Anchors == null)
            {
                return false;
            }

            return BoardModel.DefinitionLayout.Anchors.PoliceChief != null
                && policeRefreshPrice.HasValue
                && !(policeRefreshPrice.Value < 0);
        }

        /// <summary>
        /// Re-checked each time the settings change: the chief may be created again, or the offer
        /// is hidden.
        /// </summary>
        private void OnPoliceRefreshOfferSettingsChanged()
        {
            if (ShouldDisplayPoliceRefreshOffer(PoliceModel.PoliceRefreshOfferPrice))
            {
                CreatePoliceChief();
            }
            else
            {
                MediatedView.HidePoliceRefreshOffer();
            }
        }

        private void HandleMayor()
        {
            // With no viable mayor, no mayor or new mayor is created here.
            if (!IsMayorViable())
                return;

            // Only the player's own board with layout quests enabled gets a new mayor.
            if (LayoutQuestService.LayoutQuestEnabled && BoardModel.IsOwnBoard)
            {
                CreateNewMayor(GetDefaultBunnyParameters(QuestBunnyType.NewMayor));
            }
            else
            {
                BunnyParameters bunnyParameters = GetDefaultBunnyParameters(QuestBunnyType.Mayor);

                if (LayoutQuestService.LayoutQuestEnabled)
                {
                    // On another board with layout quests enabled, fresh parameters replace the
                    // cached defaults. Only ShowInMingle is set; the other fields keep
                    // BunnyParameters' own initial values.
                    bunnyParameters = new BunnyParameters { ShowInMingle = true };
                }
                
                MediatedView.CreateBunnyWithDefaultBehavior(QuestBunnyType.Mayor, this, bunnyParameters, BoardModel.IsOwnBoard);        
            }
        }
        
        private bool IsMayorViable()
        {
            // Example: 16 path tiles fail this check and 17 pass. The town hall must also be above
            // level 0, the layout needs a Mayor anchor, and the player must not be in transition.
            var hasEnoughTiles = BoardModel.PathTiles.Count > 16;
            var hasFixedTownhall = BoardModel.GetFirstBuildingByType(BuildingType.TownHall).BuildingData.Level > 0;
            var boardSupportsMayor = BoardModel.DefinitionLayout.Anchors != null && BoardModel.DefinitionLayout.Anchors.Mayor != null;
            bool playerInTransition = PlayerModel.IsInTransition;
            
            return hasEnoughTiles && hasFixedTownhall && boardSupportsMayor && !playerInTransition;
        }
        
        /// <summary>
        /// Mayor prefab of the next layout, written by the asset callback in CreateNewMayor and
        /// read by OnTransitionStart.
        /// </summary>
        private GameObject _newMayorBunny;
        
        private void OnNewBoardApplied(SO_LayoutConnections layoutConfig)
        {
            // A missing config or mayor prefab makes the view fall back to its default mayor.
            if (layoutConfig == null || layoutConfig.MayorBunny == null)
            {
                MediatedView.SetDefaultMayor();
                return;
            }
            MediatedView.SetCurrentMayor(layoutConfig.MayorBunny);
        }
        
        private void ShowStorytellerBunny()
        {
            // Shows nothing unless the sticker book is initialized and not hidden, the player is
            // not in transition, and the board is the player's own.
            if (!StickerBookService.IsStickerBookInitialized || PlayerModel.IsInTransition || !BoardModel.IsOwnBoard || StickerBookService.IsStickerBookHidden) return;
            // During the tutorial, showing waits until an instant login completes.
            if (PlayerModel.IsOnTutorial)
            {
                InstantLoginCompletedSignal.AddListener(OnInstantLoginCompleted);
                return;
            }
            MediatedView.CreateBunnyWithDefaultBehavior(QuestBunnyType.Storyteller, this, GetDefaultBunnyParameters(QuestBunnyType.Storyteller), BoardModel.IsOwnBoard);
        }

        private void OnInstantLoginCompleted()
        {
            // While still in the tutorial, this stays subscribed and waits for the next
            // completion. Otherwise it unsubscribes and runs all of ShowStorytellerBunny's checks
            // again.
            if(PlayerModel.IsOnTutorial) return;
            InstantLoginCompletedSignal.RemoveListener(OnInstantLoginCompleted);
            ShowStorytellerBunny();
        }

        /// <summary>
        /// Built on the first request for each type and reused. Callers that change fields must
        /// Clone first, as OnNewMayorDone does.
        /// </summary>
        private BunnyParameters _mayorDefaultParameters;
        private BunnyParameters _newMayorDefaultParameters;
        private BunnyParameters _chiefDefaultParameters;
        private BunnyParameters _storytellerDefaultParameters;
        
        private BunnyParameters GetDefaultBunnyParameters(QuestBunnyType bunnyType)
        {
            switch (bunnyType)
            {
                case QuestBunnyType.Mayor:
                    return _mayorDefaultParameters ?? (_mayorDefaultParameters = new BunnyParameters
                    {
                        ShowInMingle  = true,
                        ShowOnBoard   = true,
                        StartAtPosition = false
                    });
                case QuestBunnyType.NewMayor:
                    return _newMayorDefaultParameters ?? (_newMayorDefaultParameters = new BunnyParameters
                    {
                        ShowInMingle  = false,
                        ShowOnBoard   = true,
                        OnLifecycleEnded = OnNewMayorDone,
                        StartAtPosition = true
                    });
                case QuestBunnyType.PoliceChief:
                    return _chiefDefaultParameters ?? (_chiefDefaultParameters = new BunnyParameters
                    {
                        ShowInMingle  = false,
                        ShowOnBoard   = true,
                        StartAtPosition = false
                    });
                case QuestBunnyType.Storyteller:
                    return _storytellerDefaultParameters ?? (_storytellerDefaultParameters = new BunnyParameters
                    {
                        ShowInMingle  = false,
                        ShowOnBoard   = true,
                        StartAtPosition = true,
                        IsQuestActive = StickerBookService.IsStickerBookActive
                    });
                default:
                    // Types without a case get null.
                    return null;
            }
        }

        #endregion Bunnies mediation
        #region ILocationProvider
        //=====================================

        // returns the location of the position that the bunny will spawn
        public Transform GetSpawnLocation(QuestBunnyType type)
        {
            // Without layout anchors, every type spawns at this mediator's own transform.
            if (BoardModel.DefinitionLayout.Anchors == null)
            {
                return transform;
            }
            switch (type)
            {
                case QuestBunnyType.Mayor:
                    // A mayor leaves from the town hall doors anchor, or else from the first town
                    // hall building's definition.
                    if (BoardModel.DefinitionLayout.Anchors.TownhallDoors != null)
                    {
                        return BoardModel.DefinitionLayout.Anchors.TownhallDoors;
                    }
                    else
                    {
                        var townHallTile = BoardModel.GetFirstBuildingByType(BuildingType.TownHall);
                        return townHallTile.BuildingDefinition.transform;
                    }
                case QuestBunnyType.NewMayor:
                    if (BoardModel.DefinitionLayout.Anchors.Mayor != null)
                    {
                        return BoardModel.DefinitionLayout.Anchors.Mayor;
                    }
                    else
                    {
                        return transform;
                    }
                case QuestBunnyType.PoliceChief:
                    // A police chief leaves from the police doors anchor, or else from the first
                    // police building's definition.
                    if (BoardModel.DefinitionLayout.Anchors.PoliceDoors != null)
                    {
                        return BoardModel.DefinitionLayout.Anchors.PoliceDoors;
                    }
                    else
                    {
                        var policeTile = BoardModel.GetFirstBuildingByType(BuildingType.Police);
                        return policeTile.BuildingDefinition.transform;
                    }
                case QuestBunnyType.Storyteller:
                    if (BoardModel.DefinitionLayout.Anchors.Storyteller != null)
                    {
                        return BoardModel.DefinitionLayout.Anchors.Storyteller;
                    }

                    return transform;
                default:
                    return transform;
            }
        }

        // returns the location of the position that the bunny will return
        public Transform GetDisplayLocation(QuestBunnyType type)
        {
            // Each type stands at its own anchor when one is set; a missing anchor breaks out to
            // the mediator's transform at the end.
            if (BoardModel.DefinitionLayout.Anchors == null)
            {
                return transform;
            }
            switch (type)
            {
                case QuestBunnyType.Mayor:
                    if (BoardModel.DefinitionLayout.Anchors.Mayor != null)
                    {
                        return BoardModel.DefinitionLayout.Anchors.Mayor;
                    }

                    break;
                // The new mayor shares the Mayor anchor with the regular mayor.
                case QuestBunnyType.NewMayor:
                    if (BoardModel.DefinitionLayout.Anchors.Mayor != null)
                    {
                        return BoardModel.DefinitionLayout.Anchors.Mayor;
                    }

                    break;
                case QuestBunnyType.PoliceChief:
                    if (BoardModel.DefinitionLayout.Anchors.PoliceChief != null)
                    {
                        return BoardModel.DefinitionLayout.Anchors.PoliceChief;
                    }

                    break;
                case QuestBunnyType.Storyteller:
                    if (BoardModel.DefinitionLayout.Anchors.Storyteller != null)
                    {
                        return BoardModel.DefinitionLayout.Anchors.Storyteller;
                    }

                    break;
                default:
                    return transform;
            }

            return transform;
        }
        //=====================================
        #endregion ILocationProvider
    }
}
