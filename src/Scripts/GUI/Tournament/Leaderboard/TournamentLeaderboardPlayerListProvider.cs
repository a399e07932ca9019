/*
 * Feeds the dynamic scroll list with leaderboard rows. The list asks for Count, then calls
 * CreateItem for each visible index, which takes an instance from a pool keyed by the prefab and
 * binds that index's data. DisposeItem resets an instance and returns it to the pool. The data
 * list is kept by reference, so Count follows the caller's list.
 */
using System.Collections.Generic;
using BoardKings.Player.Profile;
using BoardKings.Scriptables;
using BoardKings.Tournament.Data;
using MideRel.UI.DynamicScrollList;
using UnityEngine;

namespace BoardKings.GUI.Tournament
{
    /// <summary>
    /// Provides scrollable list items
    /// </summary>
    public class TournamentLeaderboardPlayerListProvider : IDynamicListProvider<TournamentLeaderboardItem>
    {
        #region ---------------- FIELDS ----------------

        private readonly IProfilePictureProvider _profilePictureProvider;
        /// <summary>
        /// The pool is fetched once in the constructor and created if none exists for the prefab.
        /// </summary>
        private readonly FastPool _fastPool;
        private readonly List<TournamentLeaderboardItemData> _itemsData;
        private readonly GameObject _prefab;
        private readonly TournamentService _tournamentService;
        private readonly ScriptableTournamentBundle _visualCofiguration;

        #endregion

        #region -------------- PROPERTIES --------------

        public int Count
        {
            get { return _itemsData.Count; }
        }

        public float ItemHeight { get; private set; }
        /// <summary>
        /// ItemWidth is never assigned in this class, so it stays 0.
        /// </summary>
        public float ItemWidth { get; private set; }

        #endregion

        #region ------------- CONSTRUCTORS -------------

        public TournamentLeaderboardPlayerListProvider(GameObject prefab,
                                                       List<TournamentLeaderboardItemData> itemsData,
                                                       IProfilePictureProvider profilePictureProvider,
                                                       float itemHeight,
                                                       TournamentService tournamentService,
                                                       ScriptableTournamentBundle visualConfiguration)
        {
            _prefab = prefab;
            _itemsData = itemsData;
            _fastPool = FastPoolManager.GetPool(_prefab, initPoolIfNotExist: true);
            
            _profilePictureProvider = profilePictureProvider;
            _tournamentService = tournamentService;
            _visualCofiguration = visualConfiguration;
            ItemHeight = itemHeight;
        }

        #endregion
        
        #region ----------- PUBLIC METHODS -------------

        public TournamentLeaderboardItem CreateItem(int index)
        {
            // The index must be between 0 and Count - 1; any other value makes the list indexer
            // throw.
            var item = _fastPool.FastInstantiate<TournamentLeaderboardItem>(null);
            var data = _itemsData[index];
            item.SetData(data, _profilePictureProvider, _tournamentService, _visualCofiguration);
            return item;
        }

        public void DisposeItem(TournamentLeaderboardItem item)
        {
            // The item is reset before it returns to the pool, so a reused instance does not keep
            // the previous row's data.
            item.Reset();
            _fastPool.FastDestroy(item.RectTransform);
        }

        #endregion
    }

}
