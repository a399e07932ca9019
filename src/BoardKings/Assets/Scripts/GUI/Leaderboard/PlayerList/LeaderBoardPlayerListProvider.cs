/*
 * Feeds a dynamic scroll list with leaderboard rows. Rows come from a pool built for one prefab
 * and are filled from a player list by index; when the list drops a row, it is reset and returned
 * to that pool. Row width and height are read once from the prefab's RectTransform in the
 * constructor.
 */
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.Player.Profile;
using MideRel.UI.DynamicScrollList;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.GUI.Leaderboard.PlayerList
{
    public class LeaderBoardPlayerListProvider : IDynamicListProvider<LeaderBoardPlayerListItem>
    {
        private List<Player.BasePlayer> _playerList;
        private IProfilePictureProvider _profilePictureProvider;
        private GameObject _prefab;
        private FastPool _fastPool;

        public LeaderBoardPlayerListProvider(GameObject prefab, List<Player.BasePlayer> playerList, IProfilePictureProvider profilePictureProvider)
        {
            _prefab = prefab;
            // Stored by reference, so Count and CreateItem see later changes made to the caller's
            // list.
            _playerList = playerList;
            _fastPool = FastPoolManager.GetPool(_prefab);
            _profilePictureProvider = profilePictureProvider;
            Rect itemRect = prefab.GetComponent<RectTransform>().rect;
            ItemWidth = itemRect.width;
            ItemHeight = itemRect.height;
        }

        public float ItemWidth { get; private set; }

        public float ItemHeight { get; private set; }

        public LeaderBoardPlayerListItem CreateItem(int dataIndex)
        {
            LeaderBoardPlayerListItem item = _fastPool.FastInstantiate<LeaderBoardPlayerListItem>();
            // dataIndex must lie in 0..Count-1; the List indexer throws otherwise.
            Player.BasePlayer player = _playerList[dataIndex];

            item.Setup(player, _profilePictureProvider, dataIndex);
            return item;
        }
        public void DisposeItem(LeaderBoardPlayerListItem item)
        {
            item.Reset();
            _fastPool.FastDestroy(item.RectTransform);
        }
        public int Count
        {
            get { return _playerList.Count; }
        }
    }
}
