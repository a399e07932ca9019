/*
 * Mediates the progression map view. The first open request builds the map list: a single Basic
 * entry followed by every non-basic layout. It flags maps after the player's own layout as future,
 * trims maps beyond the look-ahead limit and sets the next map's reveal level. It then waits for
 * the Loading bundle before handing the provider and list to the view and opening. Each later open
 * registers the back handler, recomputes the start index, unlocks future maps the player has
 * reached, updates scores and the morale icon, scrolls to the start and records analytics. Closing
 * unregisters the back handler, hides the view and dispatches the panel-closed signal.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Back;
using BoardKings.Board;
using BoardKings.LoginSettings;
using BoardKings.PopulationMoral;
using BoardKings.Player;
using BoardKings.Progression;
using BoardKings.Services;
using BoardKings.Types;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.ProgressionMap
{
    public class ProgressionMapMediator : BaseMediator<ProgressionMapView>
    {
        private const string LOADING_MAP_ID = "Loading";
        private const string BASIC_MAP_ID = "Basic";
        [Inject] public IProgressionMapProvider Provider { get; private set; }
        [Inject] public IProgressionService ProgressionService { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IBackManager BackManager { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IBKAnalyticsManager AnalyticsManager { get; private set; }
        [Inject] public ICanvasScreenManager CanvasScreenManager { get; private set; }
        [Inject] public IBKEventService BKEventService { get; private set; }
        [Inject] public IPopulationMoralService PopulationMoralService { get; private set; }
        [Inject] public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

        /// <summary>
        /// Stays false until the Loading bundle resolves; until then, every open request runs
        /// Initialize again.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Position of the player's own layout in _mapPresentationList, or 0 when it is absent.
        /// </summary>
        private int _startIndex;
        private List<MapBundlePayload> _mapPresentationList;

        public override void OnRegister()
        {
            base.OnRegister();

            MediatedView.OnOpenSignal.AddListener(OnOpenRequested);
            MediatedView.OnCloseSignal.AddListener(OnCloseRequested);
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        private void Initialize()
        {
            SortOutTheLayoutMap();
            SetUpStartIndex();
            RemoveExcessMaps();
            SetNextRevealAtLevel();
            FinilizeInitialization();
        }

        private void SortOutTheLayoutMap()
        {
            // Works on a copy of the provider's layouts; basic layouts are dropped and replaced by
            // a single Basic entry at index 0.
            var layouts = new List<LayoutData>(Provider.LayoutMap.Layouts);

            _mapPresentationList = new List<MapBundlePayload>
            {
                new MapBundlePayload
                {
                    Data = new LayoutData
                    {
                        Id = BASIC_MAP_ID
                    }
                }
            };

            _mapPresentationList.AddRange(layouts
                .Where(layout => !layout.IsBasic)
                .Select(data => new MapBundlePayload
                {
                    Data = data
                })
            );
        }

        private void SetUpStartIndex()
        {
            _startIndex = 0;

            // Scans from the end, flagging each entry after the own layout as future and stopping
            // at the own layout; if it is absent, every entry including Basic is flagged and the
            // start stays 0.
            for (var i = _mapPresentationList.Count - 1; i >= 0; i--)
            {
                if (_mapPresentationList[i].Data.Id != BoardModel.OwnLayoutId)
                {
                    _mapPresentationList[i].IsFutureMap = true;
                }
                else
                {
                    _startIndex = i;
                    break;
                }
            }
        }

        private void RemoveExcessMaps()
        {
            if (Provider.LayoutMap.MapLookAhead.HasValue)
            {
                // Keeps the own map plus MapLookAhead maps after it; with start 2, look-ahead 1
                // and 6 entries, 3 < 5, so removal starts at 4 and drops 2 entries, leaving
                // indices 0 to 3.
                if (_startIndex + Provider.LayoutMap.MapLookAhead < _mapPresentationList.Count - 1)
                {
                    var indexToStartRemoval = _startIndex + Provider.LayoutMap.MapLookAhead.Value + 1;
                    _mapPresentationList.RemoveRange(indexToStartRemoval, _mapPresentationList.Count - indexToStartRemoval);
                }
            }
        }

        private void FinilizeInitialization()
        {
            // View setup waits for the Loading bundle, which the map uses as the placeholder for
            // maps that are not yet loaded.
            Provider.GetAsset(LOADING_MAP_ID).Then(bundle =>
            {
                MediatedView.InitializeProvider(Provider);
                MediatedView.InitializeMap(_mapPresentationList, bundle);

                _isInitialized = true;
                // Re-enters OnOpenRequested, which now goes to HandleOpen.
                OnOpenRequested();
            });
        }

        private void SetNextRevealAtLevel()
        {
            // Applies only when a map follows the own one; a null NextLayoutAtLevel becomes 0, and
            // RefreshVisuals makes the map reapply that entry's visuals when it next scrolls into
            // range.
            if (_startIndex < _mapPresentationList.Count - 1)
            {
                _mapPresentationList[_startIndex + 1].RevealAtLevel = ProgressionService.NextLayoutAtLevel ?? 0;
                _mapPresentationList[_startIndex + 1].RefreshVisuals = true;
            }
        }

        private void OnOpenRequested()
        {
            if (!_isInitialized)
            {
                Initialize();
            }
            else
            {
                HandleOpen();
            }
        }

        private void HandleOpen()
        {
            BackManager.RegisterBack(MediatedView, OnCloseRequested, true);

            // Recomputed on every open because the player's own layout can change after
            // initialization; it uses the payload's Index, falling back to 0 when the layout is
            // absent.
            var ownMap = _mapPresentationList.FirstOrDefault(map =>
            {
                return map.Data.Id == BoardModel.OwnLayoutId;
            });

            _startIndex = 0;

            if (ownMap != null)
            {
                _startIndex = ownMap.Index;
            }

            InitializeScoreData();
            InitializeMoralIcon();
            CheckForVisualsThatNeedToRefresh();

            MediatedView.OpenMap(_startIndex);

            AnalyticsManager.SessionStatistics.IncrementProgressionMapEntry();

            BKEventService.PublishEvent(BKEventType.ProgressionMapOpened);
        }

        private void InitializeScoreData()
        {
            MediatedView.InitializeScores(PlayerModel.Score, ProgressionService.ProgressionLevel);
        }

        private void CheckForVisualsThatNeedToRefresh()
        {
            for (var i = 0; i < _mapPresentationList.Count; i++)
            {
                // Maps at or before the start that are still flagged future are unlocked: the flag
                // is cleared, the reveal level becomes 0 and a visuals refresh is queued.
                var isLayoutPresentationPast = _mapPresentationList[i].Index <= _startIndex;
                var needsToRefreshVisuals = _mapPresentationList[i].IsFutureMap && isLayoutPresentationPast;

                if (needsToRefreshVisuals)
                {
                    _mapPresentationList[i].IsFutureMap = false;
                    _mapPresentationList[i].RefreshVisuals = true;
                    _mapPresentationList[i].RevealAtLevel = 0;
                }
            }

            // Runs after the unlock so the map right after the new start shows the next reveal
            // level.
            SetNextRevealAtLevel();
        }

        public override void OnRemove()
        {
            base.OnRemove();

            // Removes the listeners that OnRegister added.
            MediatedView.OnOpenSignal.RemoveListener(OnOpenRequested);
            MediatedView.OnCloseSignal.RemoveListener(OnCloseRequested);
        }

        private void OnCloseRequested()
        {
            BackManager.UnregisterBack(MediatedView);
            MediatedView.SetVisibility(false);

            UIPanelClosedSignal.Dispatch(UIPanelType.ProgressionMap);
        }

        private void InitializeMoralIcon()
        {
            var moralIcon = PopulationMoralService.PopulationMoral.GetIcon();
            MediatedView.UpdateMoral(moralIcon);
        }
    }
}
