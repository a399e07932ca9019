/*
 * Supplies the dynamic scroll list with landmark items, each built from a pooled prefab instance
 * and the model at its index. CreateItem takes an instance from the prefab's pool and initializes
 * it with its model and both click callbacks. DisposeItem resets the instance and returns it to
 * the pool. Count reads the list the caller passed in, so it follows changes the caller makes to
 * that list.
 */
using System;
using System.Collections.Generic;
using MideRel.UI.DynamicScrollList;
using UnityEngine;

namespace BoardKings.Landmarks.UI
{
    public class LandmarkItemsListProvider : IDynamicListProvider<LandmarkListItem>
    {
        public int Count => _landmarkModels.Count;
        public float ItemHeight { get; private set; }
        public float ItemWidth { get; private set; }

        private List<LandmarkListItemModel> _landmarkModels;
        private GameObject _itemPrefab;
        private FastPool _fastPool;

        private Action<LandmarkListItemModel> _onLandmarkButtonClicked;
        private Action<LandmarkListItemModel> _onLandmarkCardClicked;

        public 
          LandmarkItemsListProvider(GameObject itemPrefab, List<LandmarkListItemModel> landmarksList, float itemWidth, 
            Action<LandmarkListItemModel> onLandmarkButtonClicked, Action<LandmarkListItemModel> onLandmarkCardClicked)
        {
            ItemWidth = itemWidth;
            _itemPrefab = itemPrefab;
            // The pool for the prefab is looked up once here and reused by every create and
            // dispose.
            _fastPool = FastPoolManager.GetPool(_itemPrefab);
            _landmarkModels = landmarksList;
            _onLandmarkButtonClicked = onLandmarkButtonClicked;
            _onLandmarkCardClicked = onLandmarkCardClicked;
        }

        public LandmarkListItem CreateItem(int index)
        {
            LandmarkListItem item = _fastPool.FastInstantiate<LandmarkListItem>(null);
            // index must lie in 0..Count-1, or the list indexer throws.
            item.Initialize(_landmarkModels[index], _onLandmarkButtonClicked, _onLandmarkCardClicked);
            return item;
        }

        public void DisposeItem(LandmarkListItem item)
        {
            // Resetting before pooling keeps a reused instance from carrying the previous model's
            // state.
            item.Reset();
            _fastPool.FastDestroy(item);
        }
    }
}
