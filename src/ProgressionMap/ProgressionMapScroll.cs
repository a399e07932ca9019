/*
 * Builds and scrolls the progression map as a vertical stack of map entries, each a coloured item
 * plus a content holder cloned from templates. InitializeStructure must run first: it creates the
 * tile and hint pools, instantiates one entry per map, tucks the zero and last maps inside their
 * neighbours, then lays out and measures. InitializePosition jumps to a map. OnScrollChanged keeps
 * a second panel aligned, turns on only the maps near the current position, and reports that
 * position through MapRequestSignal. SetMapVisuals fills an entry once its bundle is available.
 */
using System;
using System.Collections.Generic;
using BoardKings.GUIUtils;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace BoardKings.ProgressionMap
{
    public class ProgressionMapScroll : MonoBehaviour
    {
        [SerializeField] BKLayoutGroup[] _layouts;
        [SerializeField] ProgressionMapItem _itemPrefab;
        [SerializeField] ProgressionMapContent _mapContentHolder;
        [SerializeField] GameObject _tilesPrefab;
        [SerializeField] GameObject _hintPrefab;
        [SerializeField] ScrollRect _scrollRect;
        [SerializeField] RectTransform _contentPanel;

        /// <summary>
        /// Carries the current position in map units. The flag is true only for the jump made by
        /// InitializePosition and false for scroll updates.
        /// </summary>
        public Signal<float, bool> MapRequestSignal = new Signal<float, bool>();

        /// <summary>
        /// Fractional index of the map at the viewport: 2.5 is halfway between maps 2 and 3.
        /// </summary>
        float _currentPosition;
        float _mapHeight;
        float _fullHeight;

        /// <summary>
        /// Inclusive range of _mapList indices whose content is currently turned on.
        /// </summary>
        int _visibleFrom;
        int _visibleTo;
        
        /// <summary>
        /// Keyed by map data id and includes the zero and last maps. _mapList holds only the layout
        /// maps, in layoutMap order.
        /// </summary>
        Dictionary<string, MapEntry> _mapEntries = new Dictionary<string, MapEntry>();
        List<MapEntry> _mapList = new List<MapEntry>();
        
        FastPool _tilePool;
        FastPool _hintPool;
        
        public float CurrentPosition
        {
            get { return _currentPosition; }
        }

        /// <summary>
        /// The prefabs are templates: they are cloned and kept hidden themselves.
        /// </summary>
        void Awake()
        {
            _itemPrefab.gameObject.SafeSetActive(false);
            _hintPrefab.gameObject.SafeSetActive(false);
            _mapContentHolder.gameObject.SafeSetActive(false);
            _tilesPrefab.gameObject.SafeSetActive(false);
        }

        public void InitializeStructure(List<MapBundlePayload> layoutMap, MapBundlePayload zeroMap, MapBundlePayload lastMap)
        {
            // Runs the template hiding again here, so it holds even when Unity has not yet called
            // Awake on this object.
            Awake();
            // The pools must exist before any entry is created, since CreateNewEntry hands them to
            // each content holder.
            _tilePool = CreatePool(_tilesPrefab);
            _hintPool = CreatePool(_hintPrefab);
            FillUpMapCollections(layoutMap, zeroMap, lastMap);
            PerformLayout();
            
            // With fewer than two layout maps, the zero and last entries stay as separate
            // siblings.
            if (layoutMap.Count >= 2)
            {
                HideFirstAndLastEntryElastically(layoutMap, zeroMap, lastMap);
            }

            // Measured only after layout, so the layout group sizes are final.
            FigureOutDynamicSizes();
        }

        FastPool CreatePool(GameObject prefab)
        {
            FastPool pool = FastPoolManager.CreatePool(prefab, true, 0, 0);
            pool.NotificationType = PoolItemNotificationType.None;
            pool.ParentOnCache = false;

            return pool;
        }

        /// <summary>
        /// Instantiation order fixes sibling order: the last map's entry comes first, then the
        /// layout maps from last to first, then the zero map. Dictionary.Add throws on a duplicate
        /// id. _mapList is filled backwards and then reversed, so _mapList[i] matches layoutMap[i].
        /// </summary>
        void FillUpMapCollections(List<MapBundlePayload> layoutMap, MapBundlePayload zeroMap, MapBundlePayload lastMap)
        {
            var emptyMapForLastData = CreateNewEntry();
            _mapEntries.Add(lastMap.Data.Id, emptyMapForLastData);

            for (int i = layoutMap.Count - 1; i >= 0; i--)
            {
                var mapPayload = layoutMap[i];
                var map        = CreateNewEntry();
                
                _mapEntries.Add(mapPayload.Data.Id, map);
                _mapList.Add(map);
            }

            var emptyMapForZero = CreateNewEntry();
            _mapEntries.Add(zeroMap.Data.Id, emptyMapForZero);

            _mapList.Reverse();
        }

        MapEntry CreateNewEntry()
        {
            // Clones go under the template's own parent, so they join the same layout.
            var item    = Instantiate(_itemPrefab, _itemPrefab.transform.parent);
            item.gameObject.SetActive(true);
            
            var layout  = Instantiate(_mapContentHolder, _mapContentHolder.transform.parent);
            layout.gameObject.SetActive(true);
            layout.SetPools(_tilePool, _hintPool);
            
            return new MapEntry{MapItem = item, Content = layout};
        }

        /// <summary>
        /// The last map's entry becomes the first child of the top layout map's entry, and the zero
        /// map's entry becomes the first child of layoutMap[0]'s entry. This way they move with
        /// their hosts instead of taking their own slot. Their content is turned on once here,
        /// since they are not in _mapList and the visibility window never reaches them.
        /// </summary>
        void HideFirstAndLastEntryElastically(List<MapBundlePayload> layoutMap, MapBundlePayload zeroMap, MapBundlePayload lastMap)
        {
            var first  = _mapEntries[lastMap.Data.Id];
            var last   = _mapEntries[zeroMap.Data.Id];
            var middle = _mapEntries[layoutMap[0].Data.Id];
            var top    = _mapEntries[layoutMap[layoutMap.Count - 1].Data.Id];

            HideEntryElastically(first, top);
            HideEntryElastically(last, middle);

            first.Content.TurnOn();
            last.Content.TurnOn();

            PerformLayout();
        }

        void FigureOutDynamicSizes()
        {
            // Height of one map step: an item 800 tall with spacing 20 gives 820.
            _mapHeight  = (_itemPrefab.transform as RectTransform).sizeDelta.y + _layouts[0].Spacing;
            // Scrollable distance, the layout height minus the viewport height: 5000 - 1000 =
            // 4000.
            _fullHeight = _layouts[0].RectTransform.sizeDelta.y - (_scrollRect.transform as RectTransform).rect.height;
        }

        void PerformLayout()
        {
            for (var i = 0; i < _layouts.Length; i++)
            {
                _layouts[i].PerformLayout();
            }
        }

        void HideEntryElastically(MapEntry entryToElasticlyHide, MapEntry entryHost)
        {
            // worldPositionStays is true, so the moved objects keep their on-screen position until
            // the next layout.
            entryToElasticlyHide.Content.transform.SetParent(entryHost.Content.transform, true);
            entryToElasticlyHide.MapItem.transform.SetParent(entryHost.MapItem.transform, true);
            
            entryToElasticlyHide.Content.transform.SetSiblingIndex(0);
            entryToElasticlyHide.MapItem.transform.SetSiblingIndex(0);
        }

        public void InitializePosition(int mapIndex)
        {
            // Marking the whole list as visible lets the first ApplyNewMapPosition turn off every
            // map outside the new window.
            _visibleFrom = 0;
            _visibleTo   = _mapList.Count - 1;
            
            FocusOnIndex(mapIndex);
            MapRequestSignal.Dispatch(_currentPosition, true);
        }

        public void SetMapVisuals(MapBundlePayload mapPayload, ProgressionMapBundle bundle, bool hintOnly = false)
        {
            MapEntry entry;
            
            if (_mapEntries.TryGetValue(mapPayload.Data.Id, out entry))
            {
                // An entry that already has content is cleared first, so calling this again
                // rebuilds it with the new bundle. Unknown ids are ignored.
                if (entry.Content.IsCreated)
                {
                    entry.Content.DestroyContent();
                }
                
                entry.MapItem.SetUp(bundle.MapColor);
                entry.Content.CreateContent(bundle);

                // A reveal level of zero or below sets no reveal number.
                if (mapPayload.RevealAtLevel > 0)
                {
                    entry.Content.SetRevealNumber(mapPayload.RevealAtLevel);
                }

                if (hintOnly)
                {
                    entry.Content.SetHintContent();
                }
            }
        }

        void FocusOnIndex(int index)
        {
            // With the numbers above, index 2 gives 4000 - 820 * 2 = 2360. CalculateNewMapPosition
            // turns a content y of 2360 back into position 2.
            var yPos = _fullHeight - _mapHeight * index;

            for (var i = 0; i < _layouts.Length; i++)
            {
                var position = _layouts[i].RectTransform.anchoredPosition;
                position.y = yPos;
                
                _layouts[i].RectTransform.anchoredPosition = position;
            }
            
            CalculateNewMapPosition();
            ApplyNewMapPosition();
        }

        public void OnScrollChanged(Vector2 vec)
        {
            // The window below uses the position stored by the previous call. The recalculation at
            // the end of ApplyNewMapPosition refreshes it before the signal is sent.
            AllignSecondPanel();
            ApplyNewMapPosition();
            
            MapRequestSignal.Dispatch(_currentPosition, false);
        }

        void AllignSecondPanel()
        {
            var position = _scrollRect.content.anchoredPosition;
            _contentPanel.anchoredPosition = position;
        }

        void ApplyNewMapPosition()
        {
            // Keeps one map either side of the position, clamped to the list bounds: at 2.3, maps
            // 1 to 4 stay on.
            var newFrom = Mathf.Max(Mathf.FloorToInt(_currentPosition - 1f), 0);
            var newTo   = Mathf.Min(Mathf.CeilToInt(_currentPosition + 1f), _mapList.Count - 1);

            // Only maps that left the window are turned off. Every map in the new window is turned
            // on again, even if it already was.
            for (var i = _visibleFrom; i < newFrom; i++)
            {
                _mapList[i].Content.TurnOff();
            }
            for (var i = _visibleTo; i > newTo; i--)
            {
                _mapList[i].Content.TurnOff();
            }
            
            for (var i = newFrom; i <= newTo; i++)
            {
                _mapList[i].Content.TurnOn();
            }

            _visibleFrom = newFrom;
            _visibleTo   = newTo;
            
            CalculateNewMapPosition();
        }

        void CalculateNewMapPosition()
        {
            _currentPosition = (_fullHeight - _scrollRect.content.anchoredPosition.y) / _mapHeight;
        }
        
        /// <summary>
        /// Pairs the coloured map item with its content holder; the two live in separate
        /// hierarchies and are moved together.
        /// </summary>
        class MapEntry
        {
            public ProgressionMapItem MapItem;
            public ProgressionMapContent Content;
        }
    }
}
