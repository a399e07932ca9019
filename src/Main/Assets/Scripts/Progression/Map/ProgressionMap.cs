/*
 * Loads progression map bundles lazily as the player scrolls. Initialize passes the layout list to
 * the scroller, numbers each payload and requests the zero-level and coming-soon bundles, so
 * InitializeProvider must be called first. The scroller then reports positions to
 * OnScrollPositionChanged, which handles every map within _loadAhead of that position. A visible
 * map without a bundle either requests it at once on an immediate scroll, or gets the loading
 * placeholder and joins a waiting list. Update requests a waiting map's bundle only after it has
 * stayed visible longer than _waitTillRequestBundle seconds, and drops it from the list if it
 * scrolls out of range first.
 */
using System.Collections.Generic;
using BoardKings.AssetBundles;
using BoardKings.LoginSettings;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.ProgressionMap
{
    public class ProgressionMap : MonoBehaviour
    {
        private const string COMING_SOON_MAP_ID = "ComingSoon";
        private const string ZERO_LEVEL_MAP_ID = "ZeroLevel";
        public readonly Signal OnOpenSignal = new Signal();
        public readonly Signal OnCloseSignal = new Signal();

        /// <summary>
        /// How many map positions on each side of the scroll position are treated as visible.
        /// </summary>
        [SerializeField] private int _loadAhead = 2;
        /// <summary>
        /// Seconds a map must stay visible after a non-immediate scroll before its bundle is
        /// requested.
        /// </summary>
        [SerializeField] private float _waitTillRequestBundle = 0.3f;
        [SerializeField] private ProgressionMapScroll _scroller;

        private ProgressionMapBundle _loadingBundle;
        private List<MapBundlePayload> _layoutMap;
        /// <summary>
        /// Maps showing the placeholder while their delay runs, keyed by layout id.
        /// </summary>
        private Dictionary<string, MapBundlePayload> _mapsWaitingList = new Dictionary<string, MapBundlePayload>();
        /// <summary>
        /// Keys collected during Update's loop and removed afterwards, because the dictionary
        /// cannot change while it is enumerated.
        /// </summary>
        private List<string> _doomedList = new List<string>();

        /// <summary>
        /// Inclusive index range of visible maps, recomputed on every scroll report and read by
        /// MapIsVisible.
        /// </summary>
        private int _visibleFrom;
        private int _visibleTo;

        private IProgressionMapGetter _mapGetter;

        public void SetVisibility(bool visibility)
        {
            gameObject.SetActive(visibility);
        }

        public void PressedExitButton()
        {
            OnCloseSignal.Dispatch();
        }

        public void Initialize(List<MapBundlePayload> layoutMap, ProgressionMapBundle loadingBundle)
        {
            _loadingBundle = loadingBundle;
            _layoutMap = layoutMap;
            _scroller.MapRequestSignal.AddListener(OnScrollPositionChanged);

            // These two entries are passed to the scroller but are not in layoutMap, so the scroll
            // logic never scans them.
            var zeroLevel = new MapBundlePayload
            {
                Data = new LayoutData() { Id = ZERO_LEVEL_MAP_ID }
            };

            var comingSoon = new MapBundlePayload
            {
                Data = new LayoutData() { Id = COMING_SOON_MAP_ID }
            };

            _scroller.InitializeStructure(layoutMap, zeroLevel, comingSoon);

            // Index must equal list position, because MapIsVisible compares it with the visible
            // range.
            for (var i = 0; i < layoutMap.Count; i++)
            {
                layoutMap[i].Index = i;
            }

            // Both are requested without showing the loading placeholder.
            RequestBundleForMap(zeroLevel, false);
            RequestBundleForMap(comingSoon, false);
        }

        public void Open(int currentLayoutIndex)
        {
            _scroller.InitializePosition(currentLayoutIndex);
        }

        public void InitializeProvider(IProgressionMapGetter mapGetter)
        {
            _mapGetter = mapGetter;
        }

        public void OnScrollPositionChanged(float position, bool immediate)
        {
            // Example: position 3.4 with _loadAhead 2 gives floor(1.4)=1 to ceil(5.4)=6, clamped
            // to 0 and to the last index; an empty list gives -1, so the loop does nothing.
            _visibleFrom = Mathf.Max(Mathf.FloorToInt(position - _loadAhead), 0);
            _visibleTo = Mathf.Min(Mathf.CeilToInt(position + _loadAhead), _layoutMap.Count - 1);

            for (int i = _visibleFrom; i <= _visibleTo; i++)
            {
                var mapPayload = _layoutMap[i];

                // Skip if we are already been waiting for this map to load
                if (_mapsWaitingList.ContainsKey(mapPayload.Data.Id))
                {
                    continue;
                }

                // Skip if we already have a promise with this map and no need to refresh it's visuals
                if (mapPayload.BundlePromise != null && !mapPayload.RefreshVisuals)
                {
                    continue;
                }

                // We have a promise with this map and need to refresh it's visuals
                if (mapPayload.BundlePromise != null && mapPayload.RefreshVisuals)
                {
                    mapPayload.BundlePromise.Then(mapBundle =>
                    {
                        _scroller.SetMapVisuals(mapPayload, mapBundle, mapPayload.IsFutureMap);
                    });

                    // The visuals are reapplied when the existing promise resolves, and the flag
                    // is cleared at once so later scrolls don't queue the refresh again.
                    mapPayload.RefreshVisuals = false;
                    continue;
                }

                // Immediate scrolls request the bundle now and show the loading bundle unless the
                // result is already there.
                if (immediate)
                {
                    RequestBundleForMap(mapPayload, true);
                }
                else
                {
                    // Treat as visible but with no bundle
                    mapPayload.TimeWait = 0;
                    // Once the map is in the waiting list, the next scroll reports skip it, and
                    // Update counts its wait from zero.
                    _mapsWaitingList.Add(mapPayload.Data.Id, mapPayload);

                    // HasLoading stops the placeholder from being reapplied each time the map
                    // re-enters the waiting list.
                    if (!mapPayload.HasLoading)
                    {
                        _scroller.SetMapVisuals(mapPayload, _loadingBundle, false);
                        mapPayload.HasLoading = true;
                    }
                }
            }
        }

        private void Update()
        {
            _doomedList.Clear();

            foreach (var pair in _mapsWaitingList)
            {
                var mapPayload = pair.Value;

                // When map scrolled of the screen we forget about it
                if (!MapIsVisible(mapPayload))
                {
                    _doomedList.Add(pair.Key);
                    continue;
                }

                // Example: with a 0.3 s threshold at 60 fps, the request fires after roughly 18 to
                // 19 frames of continuous visibility.
                mapPayload.TimeWait += Time.deltaTime;

                if (mapPayload.TimeWait > _waitTillRequestBundle)
                {
                    RequestBundleForMap(mapPayload, false);
                    // The entry leaves the waiting list in either case, and a requested map now
                    // holds a promise, so later scroll reports skip it.
                    _doomedList.Add(pair.Key);
                }
            }

            // Removal happens here, after the enumeration above has finished.
            for (int i = 0; i < _doomedList.Count; i++)
            {
                _mapsWaitingList.Remove(_doomedList[i]);
            }
        }

        private bool MapIsVisible(MapBundlePayload mapPayload)
        {
            return mapPayload.Index >= _visibleFrom && mapPayload.Index <= _visibleTo;
        }

        private void RequestBundleForMap(MapBundlePayload mapPayload, bool setLoading)
        {
            // Replaces any earlier promise; a null result leaves the map without a promise, so a
            // later scroll report will try again.
            mapPayload.BundlePromise = _mapGetter.GetAsset(mapPayload.Data.Id);
            var foundBundle = false;

            if (mapPayload.BundlePromise != null)
            {
                // foundBundle can be true below only if this callback already ran inside Then;
                // otherwise the placeholder is shown and is replaced when the callback runs later.
                mapPayload.BundlePromise.Then(bundle =>
                {
                    _scroller.SetMapVisuals(mapPayload, bundle, mapPayload.IsFutureMap);
                    foundBundle = true;
                });
            }

            if (!foundBundle && setLoading)
            {
                _scroller.SetMapVisuals(mapPayload, _loadingBundle, false);
            }
        }
    }
}
