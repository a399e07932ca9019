/*
 * lays out every quest marker above the board. Building markers are pooled QuestPanelMetaViews
 * keyed by building tile index; GenerateNewQuestViews rebuilds them in bulk and
 * RegenerateQuestOffset moves one at a time. A single jail fine view and one view per bunny type,
 * created on first use, sit beside them. Every marker currently shown is kept in
 * _sortingQuestsList, which RecalculateQuestDepth orders by camera distance so nearer markers draw
 * on top, and through which the auto hover and big mode flags are pushed. Bunny setups are
 * remembered so that a hidden bunny quest can be shown again.
 */
using System;
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.QuestBunnies;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Quests
{
    public class QuestPanelView : View
    {
        [SerializeField]
        private Vector3 _worldPositionOffset = new Vector3(0, 1.25f, 0);

        [SerializeField]
        private JailFineQuestView _jailFineQuestViewPrefab;

        [SerializeField]
        private QuestPanelMetaView _metaQuestViewPrefab;
        private FastPool _metaQuestFastPool;

        /// <summary>
        /// markers in use, one per building tile index
        /// </summary>
        private Dictionary<byte, QuestPanelMetaView> _currentBuildingQuests;

        private JailFineQuestView _jailFineQuestView;

        [SerializeField]
        private MayorBunnyQuestView _mayorBunnyQuestViewPrefab;

        [SerializeField]
        private PoliceBunnyQuestView _policeChiefBunnyQuestViewPrefab;

        [SerializeField]
        private LayoutEndQuestView _newMayorBunnyQuestViewPrefab;

        [SerializeField]
        private StorytellerBunnyQuestView _storytellerBunnyQuestViewPrefab;

        // the quests shown over the quest bunnies, one view a bunny, made at its first showing
        private readonly Dictionary<QuestBunnyType, BaseBunnyQuestView> _bunnyQuestViews = new Dictionary<QuestBunnyType, BaseBunnyQuestView>();
        /// <summary>
        /// last setup of each bunny quest, kept after hiding so ShowBunny can replay it
        /// </summary>
        private readonly Dictionary<QuestBunnyType, BunnyQuestSetup> _bunnyQuestSetups = new Dictionary<QuestBunnyType, BunnyQuestSetup>();

        private class BunnyQuestSetup
        {
            public BuildingUpgradeData UpgradeData;
            public Transform BunnyTransform;
            public int PlayerLevel;
        }

        /// <summary>
        /// every marker that takes part in depth sorting and receives the auto hover and big mode
        /// flags; a marker joins when shown and leaves when hidden or returned
        /// </summary>
        private List<IBaseQuestView> _sortingQuestsList;

        private float _lastTimeSorted;
        /// <summary>
        /// minimum seconds between depth sorts; calls inside this window are dropped, not postponed
        /// </summary>
        readonly float SORTING_INTERVAL = 0.5f;

        [PostConstruct]
        public void Initialize()
        {
            _currentBuildingQuests = new Dictionary<byte, QuestPanelMetaView>();
            _sortingQuestsList = new List<IBaseQuestView>();

            _metaQuestFastPool = new FastPool(_metaQuestViewPrefab.gameObject, transform as RectTransform, true, 0, 0);
            _metaQuestFastPool.NotificationType = PoolItemNotificationType.Interface;

            // created once and hidden right away, which also keeps it out of the sorting list
            // until fines exist
            _jailFineQuestView = Instantiate(_jailFineQuestViewPrefab);
            _jailFineQuestView.transform.SetParent(transform as RectTransform, false);

            HideJailFinePaybackView();
        }

        /// <summary>
        /// recomputes one marker's position with the given offset and sets it up again; a tile
        /// without a current marker is left alone, and a null offset gives the plain marker
        /// position
        /// </summary>
        public void RegenerateQuestOffset(byte buildingTileIndex, BuildingQuestData buildingQuestData, BuildingOffsetData buildingOffsetData)
        {
            var position = CalculateQuestMarkerPosition(buildingQuestData);

            if (buildingOffsetData != null)
            {
                position = position + buildingOffsetData.LocalQuestOffset;
            }

            QuestPanelMetaView view;
            var found = _currentBuildingQuests.TryGetValue(buildingTileIndex, out view);

            if (found)
            {
                SetupQuest(view, buildingQuestData, position);
            }
        }

        /// <summary>
        /// rebuilds the building markers from a full quest list. The old tile indices are
        /// snapshotted and every building marker leaves the sorting list; each unique quest then
        /// reuses its tile's marker or borrows one, is positioned and set up, and rejoins the list.
        /// Indices still in the snapshot after the loop belong to tiles that lost their quest, and
        /// their markers go back to the pool
        /// </summary>
        public void GenerateNewQuestViews(BKResource playerResources, int currentScore, List<BuildingQuestData> buildingQuests, Dictionary<byte, BuildingOffsetData> buildingOffsets)
        {
            var oldQuests = GetOldQuestsIndecies();
            RemoveCurrentQuestsFromSorting();

            var buildingQuestsDictionary = GetUniqueQuests(buildingQuests);

            foreach (var uniqueQuest in buildingQuestsDictionary)
            {
                // removing the index from the snapshot marks it as still in use, so
                // RemoveUnusedQuests won't return it
                var questExists = oldQuests.Remove(uniqueQuest.Value.BuildingTileData.BuildingIndex);

                var buildingQuestData = uniqueQuest.Value;

                QuestPanelMetaView questView = null;

                if (!questExists || !_currentBuildingQuests.ContainsKey(uniqueQuest.Value.BuildingTileData.BuildingIndex))
                {
                    questView = CreateBuildingQuest(buildingQuestData);
                }
                else
                {
                    questView = _currentBuildingQuests[uniqueQuest.Value.BuildingTileData.BuildingIndex];
                }

                var position = CalculateQuestMarkerPosition(buildingQuestData);

                BuildingOffsetData buildingOffsetData = null;

                if (buildingOffsets.TryGetValue(uniqueQuest.Key, out buildingOffsetData))
                {
                    position = position + buildingOffsetData.LocalQuestOffset;
                }

                SetupQuest(questView, buildingQuestData, position);
                _sortingQuestsList.Add(questView);
            }

            // may be skipped if another sort ran within the last half second
            RecalculateQuestDepth();
            // runs after sorting; the markers returned here were never added back to the sorting
            // list
            RemoveUnusedQuests(oldQuests);
        }

        private void SetupQuest(QuestPanelMetaView questView, BuildingQuestData questData, Vector3 position)
        {
            questView.Setup(questData, position);
            questView.AutoHover = _autoHover;
            questView.BigModeAvailable = _bigQuest;
        }

        public void GenerateJailFinePaybackView(long jailFinesReceived, BuildingTileData buildingTile)
        {
            if (_jailFineQuestView == null) return;

            // uses the tile's marker position plus the world offset, without any building offset
            var questPosition = buildingTile.MarkerPosition + _worldPositionOffset;
            _jailFineQuestView.BigModeAvailable = _bigQuest;

            _jailFineQuestView.AutoHover = _autoHover;
            _jailFineQuestView.Setup((int) jailFinesReceived, questPosition);
            _jailFineQuestView.gameObject.SetActive(true);
            // repeated calls reuse the same view, and this check keeps it from entering the
            // sorting list twice
            if (!_sortingQuestsList.Contains(_jailFineQuestView))
            {
                _sortingQuestsList.Add(_jailFineQuestView);
            }
        }

        public void HideJailFinePaybackView()
        {
            if (_jailFineQuestView == null) return;

            _jailFineQuestView.Hide();
            _jailFineQuestView.gameObject.SetActive(false);
            _sortingQuestsList.Remove(_jailFineQuestView);
        }

        public void ShowBunnyQuest(QuestBunnyType bunnyType, BuildingUpgradeData upgradeData, Transform bunnyTransform, int playerLevel)
        {
            var view = GetBunnyQuestView(bunnyType);
            // a bunny type without a prefab shows nothing and records no setup
            if (view == null) return;

            // recorded before setup so ShowBunny can replay exactly this call
            _bunnyQuestSetups[bunnyType] = new BunnyQuestSetup { UpgradeData = upgradeData, BunnyTransform = bunnyTransform, PlayerLevel = playerLevel };

            view.gameObject.SetActive(true);
            view.AutoHover = _autoHover;
            view.BigModeAvailable = _bigQuest;
            view.Setup(upgradeData, bunnyTransform, playerLevel);
            view.StartFollowingBunny();

            if (!_sortingQuestsList.Contains(view))
            {
                _sortingQuestsList.Add(view);
            }
        }

        public void HideBunnyQuest(QuestBunnyType bunnyType)
        {
            BaseBunnyQuestView view;
            if (!_bunnyQuestViews.TryGetValue(bunnyType, out view)) return;

            // the setup stays in _bunnyQuestSetups, so ShowBunny can bring the quest back
            view.Hide();
            view.gameObject.SetActive(false);
            _sortingQuestsList.Remove(view);
        }

        // shows again the quest of the bunny that stands at bunnyTransform, as it was last set up
        public void ShowBunny(Transform bunnyTransform)
        {
            // matches by transform reference; the first match is replayed, and an unknown
            // transform does nothing
            foreach (var setup in _bunnyQuestSetups)
            {
                if (setup.Value.BunnyTransform == bunnyTransform)
                {
                    ShowBunnyQuest(setup.Key, setup.Value.UpgradeData, bunnyTransform, setup.Value.PlayerLevel);
                    return;
                }
            }
        }

        private BaseBunnyQuestView GetBunnyQuestView(QuestBunnyType bunnyType)
        {
            BaseBunnyQuestView view;
            if (_bunnyQuestViews.TryGetValue(bunnyType, out view)) return view;

            BaseBunnyQuestView prefab;
            switch (bunnyType)
            {
                case QuestBunnyType.Mayor: prefab = _mayorBunnyQuestViewPrefab; break;
                case QuestBunnyType.PoliceChief: prefab = _policeChiefBunnyQuestViewPrefab; break;
                case QuestBunnyType.NewMayor: prefab = _newMayorBunnyQuestViewPrefab; break;
                case QuestBunnyType.Storyteller: prefab = _storytellerBunnyQuestViewPrefab; break;
                default: prefab = null; break;
            }

            if (prefab == null) return null;

            // created on first request and kept for later calls; hiding deactivates it rather than
            // destroying it
            view = Instantiate(prefab);
            view.transform.SetParent(transform as RectTransform, false);
            _bunnyQuestViews[bunnyType] = view;
            return view;
        }

        /// <summary>
        /// clears the building markers only; the jail fine and bunny views are handled by their own
        /// methods
        /// </summary>
        public void CleanQuests()
        {
            RemoveCurrentQuestsFromSorting();
            ReturnCurrentQuests();
        }

        private Vector3 CalculateQuestMarkerPosition(BuildingQuestData buildingQuestData)
        {
            // the quest data's marker position plus the world offset; callers add the building's
            // local offset afterwards
            var position = buildingQuestData.MarkerPosition + _worldPositionOffset;
            return position;
        }

        private List<byte> GetOldQuestsIndecies()
        {
            // a copy, so indices can be removed from it while the dictionary stays intact
            return new List<byte>(_currentBuildingQuests.Keys);
        }

        private void RemoveUnusedQuests(List<byte> unusedQuests)
        {
            foreach (var unusedQuestIndex in unusedQuests)
            {
                if (_currentBuildingQuests.ContainsKey(unusedQuestIndex))
                {
                    var oldQuest = _currentBuildingQuests[unusedQuestIndex];
                    ReturnQuest(oldQuest);
                    _currentBuildingQuests.Remove(unusedQuestIndex);
                }
            }
        }

        private void ReturnCurrentQuests()
        {
            // every marker is returned first and the map is emptied afterwards, because removing
            // entries inside the foreach would break the enumeration
            foreach (var quest in _currentBuildingQuests)
            {
                ReturnQuest(quest.Value);
            }
            _currentBuildingQuests.Clear();
        }

        private void RemoveCurrentQuestsFromSorting()
        {
            foreach (var quest in _currentBuildingQuests)
            {
                _sortingQuestsList.Remove(quest.Value);
            }
        }

        private QuestPanelMetaView CreateBuildingQuest(BuildingQuestData questData)
        {
            var newQuest = BorrowQuest();
            // registers the borrowed marker under its tile index so later rebuilds can find and
            // reuse it
            _currentBuildingQuests.Add(questData.BuildingTileData.BuildingIndex, newQuest);

            return newQuest;
        }

        private void ReturnQuest(QuestPanelMetaView questPanelMetaView)
        {
            _metaQuestFastPool.FastDestroy(questPanelMetaView);
        }

        private QuestPanelMetaView BorrowQuest()
        {
            return _metaQuestFastPool.FastInstantiate<QuestPanelMetaView>(transform as RectTransform);
        }

        /// <summary>
        /// keeps one quest per building index. A later quest replaces the kept one when it is a
        /// Repair and the kept one isn't, or when it is cheaper by BKResource's &lt; operator;
        /// otherwise the earlier one stays, including on an equal price. For example, a Regular
        /// quest priced 500 followed by one priced 300 keeps the 300 one, and a cheaper quest
        /// replaces even a Repair
        /// </summary>
        private static Dictionary<byte, BuildingQuestData> GetUniqueQuests(IList<BuildingQuestData> quests)
        {
            var uniqueQuests = new Dictionary<byte, BuildingQuestData>();

            foreach (var quest in quests)
            {
                BuildingQuestData previousQuest = null;

                if (!uniqueQuests.TryGetValue(quest.UpgradeData.BuildingIndexToUpgrade, out previousQuest)
                 || (quest.UpgradeData.QuestType == QuestType.Repair && previousQuest.UpgradeData.QuestType != QuestType.Repair)
                 || (quest.UpgradeData.Price < previousQuest.UpgradeData.Price))
                {
                    uniqueQuests[quest.UpgradeData.BuildingIndexToUpgrade] = quest;
                }
            }

            return uniqueQuests;
        }

        /// <summary>
        /// orders markers by squared distance to the main camera, giving the nearest the highest
        /// sibling index so it draws last and on top. For example, markers at squared distances 9,
        /// 1 and 4 are visited as 1, 4, 9 and get sibling indices 2, 1 and 0
        /// </summary>
        public void RecalculateQuestDepth()
        {
            if (Time.time - _lastTimeSorted < SORTING_INTERVAL)
            {
                return;
            }

            // markers at the same distance share one list, since SortedList keys must be unique
            var distanceToQuest = new SortedList<float, List<IBaseQuestView>>(_sortingQuestsList.Count);

            int index = 0;

            foreach (var quest in _sortingQuestsList)
            {
                var distance = (quest.QuestWorldPosition - Camera.main.transform.position).sqrMagnitude;
                List<IBaseQuestView> questsList;

                if (!distanceToQuest.TryGetValue(distance, out questsList))
                {
                    questsList = new List<IBaseQuestView>();
                    distanceToQuest.Add(distance, questsList);
                }

                questsList.Add(quest);
                index++;
            }

            var enumerator = distanceToQuest.GetEnumerator();

            // index now equals the marker count minus one, the slot given to the nearest marker
            index--;

            while (enumerator.MoveNext())
            {
                var questsList = enumerator.Current.Value;

                foreach (var quest in questsList)
                {
                    quest.SetSiblingIndex(index);
                    index--;
                }
            }

            _lastTimeSorted = Time.time;
        }

        /// <summary>
        /// applied to markers set up later; both start false
        /// </summary>
        bool _autoHover;
        bool _bigQuest;

        /// <summary>
        /// hides or shows the whole panel, every marker with it
        /// </summary>
        public void ChangeVisibility(bool isVisible)
        {
            gameObject.SetActive(isVisible);
        }

        /// <summary>
        /// stored for markers set up later and pushed to every marker in the sorting list; views
        /// hidden at that moment take the stored value when they are next shown
        /// </summary>
        public void AutoHoverUpdated(bool autoHoverQuestsState)
        {
            _autoHover = autoHoverQuestsState;

            foreach (var quest in _sortingQuestsList)
            {
                quest.AutoHover = autoHoverQuestsState;
            }
        }

        public void BigQuestUpdated(bool bigQuestQuestsState)
        {
            _bigQuest = bigQuestQuestsState;
            foreach (var quest in _sortingQuestsList)
            {
                quest.BigModeAvailable = bigQuestQuestsState;
            }
        }
    }
}
