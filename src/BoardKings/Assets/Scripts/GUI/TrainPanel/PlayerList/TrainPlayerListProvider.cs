/*
 * Feeds the dynamic scroll list with pooled TrainPlayerListItem rows for a list of players that
 * share one travel type and one click signal. The list asks for Count, creates rows by data index
 * and disposes of rows it no longer uses. Each CreateItem builds fresh row data, including a
 * profile picture loader, and each DisposeItem clears the row before returning it to the pool.
 * Item size is read once from the prefab's RectTransform.
 */
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.External.Facebook;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Player.Profile;
using MideRel.UI.DynamicScrollList;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.GUI.TrainPanel.PlayerList
{
    public class TrainPlayerListProvider : IDynamicListProvider<TrainPlayerListItem>
    {
        private List<BasePlayer> _playerList;
        private IProfilePictureProvider _profilePictureProvider;
        private IBKFacebookService _bkFacebookService;
        private GameObject _prefab;
        private FastPool _fastPool;
        private TravelType _travelType;
        private TrainUIPlayerButtonClickedSignal _onClickSignal;

        public TrainPlayerListProvider(GameObject prefab, TravelType travelType, List<BasePlayer> playerList,
            TrainUIPlayerButtonClickedSignal onClickSignal, IProfilePictureProvider profilePictureProvider,
            IBKFacebookService bkFacebookService)
        {
            _prefab = prefab;
            _travelType = travelType;
            // Keeps the caller's list by reference, so Count and indexing follow any later changes
            // to that list.
            _playerList = playerList;
            _bkFacebookService = bkFacebookService;
            _onClickSignal = onClickSignal;

            // One pool per prefab, so rows are reused instead of being instantiated each time.
            _fastPool = FastPoolManager.GetPool(_prefab);
            _profilePictureProvider = profilePictureProvider;
            Rect itemRect = prefab.GetComponent<RectTransform>().rect;
            ItemWidth = itemRect.width;
            ItemHeight = itemRect.height;
        }

        public float ItemWidth { get; private set; }

        public float ItemHeight { get; private set; }

        public TrainPlayerListItem CreateItem(int dataIndex)
        {
            // dataIndex must be in the range 0 to Count-1, because GetItemData indexes the list
            // directly and a List throws when the index is out of range.
            TrainPlayerListItem newItem = _fastPool.FastInstantiate<TrainPlayerListItem>();

            TrainListItemData data = GetItemData(dataIndex);
            newItem.ApplyData(data, _bkFacebookService);

            return newItem;
        }

        public void DisposeItem(TrainPlayerListItem item)
        {
            // The row is cleared first, so its picture callback is detached before the object goes
            // back to the pool.
            item.ClearData();
            _fastPool.FastDestroy(item.RectTransform);
        }

        public int Count
        {
            get { return _playerList.Count; }
        }

        private TrainListItemData GetItemData(int index)
        {
            BasePlayer player = _playerList[index];

            // A loader is requested on every creation, so a row that scrolls out and back in makes
            // a new request.
            IProfilePictureLoader profilePictureLoader = _profilePictureProvider.GetProfilePictureLoader(player);

            return new TrainListItemData
            {
                Player = player,
                ProfilePictureLoader = profilePictureLoader,
                TravelType = _travelType,
                OnClickSignal = _onClickSignal
            };
        }
    }
}
