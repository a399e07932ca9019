/*
 * Supplies leaderboard rows to the dynamic scroll list. Items come from a pool for the prefab and
 * are filled from the shared data list by index. Disposed items are reset before going back to the
 * pool.
 */
using MideRel.Extensions;
using MideRel.UI.DynamicScrollList;
using System.Collections.Generic;
using UnityEngine;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial;
using BoardKings.Scriptables;

namespace BoardKings.GUI.Trial.Tournament
{
    public class TournamentLeaderboardPlayerListProvider : IDynamicListProvider<TournamentLeaderboardItem>
    {
        #region Fields

        IProfilePictureProvider _profilePictureProvider;

        FastPool _fastPool;
        List<TournamentLeaderboardItemData> _itemsData;
        GameObject _prefab;
        IPlayerTrialService _trialService;
        ScriptableTournamentBundle _visualCofiguration;

        #endregion

        #region Properties

        /// <summary>
        /// Read from the list each time; the list is held by reference, so changes to it change
        /// Count.
        /// </summary>
        public int Count => _itemsData.Count;

        public float ItemHeight { get; private set; }

        public float ItemWidth { get; private set; }

        #endregion

        #region Construction

        public TournamentLeaderboardPlayerListProvider(GameObject prefab, List<TournamentLeaderboardItemData> itemsData, IProfilePictureProvider profilePictureProvider, float itemHeight, IPlayerTrialService trialService, ScriptableTournamentBundle visualConfiguration)
        {
            _prefab = prefab;
            _itemsData = itemsData;
            _fastPool = FastPoolManager.GetPool(_prefab, true);
            _profilePictureProvider = profilePictureProvider;
            _trialService = trialService;
            _visualCofiguration = visualConfiguration;

            ItemHeight = itemHeight;
        }

        #endregion

        #region Methods

        public TournamentLeaderboardItem CreateItem(int index)
        {
            // Taken from the pool with no parent; the scroll list is left to place the item.
            var item = _fastPool.FastInstantiate<TournamentLeaderboardItem>((Transform)null);
            // The index must be between 0 and Count - 1, because the list is indexed directly.
            var itemData = _itemsData[index];
            item.SetData(itemData, _profilePictureProvider, _trialService, _visualCofiguration);
            return item;
        }

        public void DisposeItem(TournamentLeaderboardItem item)
        {
            // The item is reset before it is returned to the pool, so the next SetData starts from
            // default visibility with no picture loader.
            item.ResetItem();
            _fastPool.FastDestroy(item.RectTransform);
        }

        #endregion
    }
}
