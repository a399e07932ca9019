/*
 * Shows quest rows drawn from one pool per prefab. Each row is keyed by building index in three
 * dictionaries (item, pool, click delegate) that are added to and removed from together. An update
 * takes a fresh pooled instance, populates it and registers it, and returns any previous row for
 * that index to its pool. A row's click is re-raised as ListItemClicked with its index.
 * SortListItems sets positions in ascending SortPriority. Open and Close toggle the game object
 * and raise Opened and Closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.GUI.QuestMenuPanel.ListItems;
using BoardKings.Utils.GUI;
using RSG;
using UnityEngine;
using BoardKings.GUI.QuestMenuPanel.ListItems.Data;

namespace BoardKings.GUI.QuestMenuPanel
{
	public class QuestMenuPanelView : strange.extensions.mediation.impl.View
	{
		public enum QuestRewardIconType
		{
			Tile,
			Cop
		}

		[SerializeField]
		[Tooltip("The icon of tile rewards on quest menu items")]
		private Sprite _tileRewardIcon;
		[Tooltip("The icon of police rewards on quest menu items")]
		[SerializeField]
		private Sprite _copRewardIcon;
		[Tooltip("Icon to show for level 0 buildings")]
		[SerializeField]
		private Sprite _levelZeroBuildingSprite;

		[SerializeField]
		private GameObject _dependencyQuestListItemPrefab;
		[SerializeField]
		private GameObject _regularQuestListItemPrefab;
		[SerializeField]
		private GameObject _fixQuestListItemPrefab;
		[SerializeField]
		private RectTransform _listItemParent;
		[SerializeField]
		private SnappingScrollRect _snappingScrollRect;

		[SerializeField]
		private Sprite _dependencyPoliceIcon;

		[SerializeField]
		private Sprite _dependencyTrainIcon;

		[SerializeField]
		private Sprite _dependencyTownhallIcon;

		[SerializeField]
		private Sprite _dependencyPiggyBankIcon;

		/// <summary>
		/// These three dictionaries always hold the same key set. RegisterItemToList and
		/// UnregisterItemFromList are the only places that change them.
		/// </summary>
		private readonly Dictionary<byte, IQuestPanelListItem> _itemByBuildingIndex = new Dictionary<byte, IQuestPanelListItem>();
		private readonly Dictionary<byte, FastPool> _poolRefByBuildingIndex = new Dictionary<byte, FastPool>();
		private readonly Dictionary<byte, Action> _itemClickedActionByBuildingIndex = new Dictionary<byte, Action>();

		/// <summary>
		/// Dependency rows always get 0, below every fix or regular priority, so they sort first.
		/// </summary>
		private const int DEPENDENCY_QUEST_SORT_PRIORITY = 0;

		public event Action<byte> ListItemClicked;

		public bool IsOpened { get; private set; }

		public Sprite LevelZeroBuildingSprite
		{
			get
			{
				return _levelZeroBuildingSprite;
			}
		}

		public event Action Opened;
		public event Action Closed;

		public Sprite DependencyPoliceIcon { get { return _dependencyPoliceIcon; } }
		public Sprite DependencyTrainIcon { get { return _dependencyTrainIcon; } }
		public Sprite DependencyTownhallIcon { get { return _dependencyTownhallIcon; } }
		public Sprite DependencyPiggyBankIcon { get { return _dependencyPiggyBankIcon; } }

		/// <summary>
		/// Throws NotSupportedException for any value outside the two enum members.
		/// </summary>
		public Sprite GetIconForReward(QuestRewardIconType questRewardIconType)
		{
			switch (questRewardIconType)
			{
				case QuestRewardIconType.Cop:
					return _copRewardIcon;
				case QuestRewardIconType.Tile:
					return _tileRewardIcon;
				default:
					throw new NotSupportedException("No reward icon for " + questRewardIconType);
			}
		}

		/// <summary>
		/// IsOpened is set before Opened is raised, so the mediator's handler rebuilds while
		/// IsOpened already reads true.
		/// </summary>
		public void Open()
		{
			gameObject.SetActive(true);
			IsOpened = true;

			_snappingScrollRect.ImmediatelySnapToElement(0);

			MideRel.Extensions.ActionExtentions.SafeInvoke(Opened);
		}

		/// <summary>
		/// IsOpened is cleared before Closed is raised.
		/// </summary>
		public void Close()
		{
			gameObject.SetActive(false);
			IsOpened = false;

			MideRel.Extensions.ActionExtentions.SafeInvoke(Closed);
		}

		public void SortListItems()
		{
			int positionIndex = 0;
			foreach (var item in GetSortedListItems())
			{
				item.SetPositionIndex(positionIndex++);
			}
		}

		public void UpdateDependencyQuest(byte buildingIndex, DependencyQuestListItemData data)
		{
			var prefabPool			= FastPoolManager.GetPool(_dependencyQuestListItemPrefab, true);
			var listItem			= prefabPool.FastInstantiate<DependencyQuestListItem>(_listItemParent);

			listItem.Populate(DEPENDENCY_QUEST_SORT_PRIORITY, data);

			RegisterItemToList(buildingIndex, listItem, prefabPool);
		}

		public void UpdateRegularQuest(byte buildingIndex, RegularUpgradeQuestListItemData data, bool isFix)
		{
			GameObject prefabObject = isFix ? _fixQuestListItemPrefab : _regularQuestListItemPrefab;
			var prefabPool			= FastPoolManager.GetPool(prefabObject, true);
			var listItem			= prefabPool.FastInstantiate<RegularUpgradeQuestListItem>(_listItemParent);
			int sortPriority		= CalculateSortPriority(data, isFix);

			listItem.Populate(sortPriority, data);

			RegisterItemToList(buildingIndex, listItem, prefabPool);
		}

		public byte[] GetItemBuildingIndexes()
		{
			var retVal = new byte[_itemByBuildingIndex.Count];
			_itemByBuildingIndex.Keys.CopyTo(retVal, 0);
			return retVal;
		}

		public void RemoveQuest(byte buildingIndex)
		{
			UnregisterItemFromList(buildingIndex);
		}

		public void SnapListToTop()
		{
			_snappingScrollRect.ImmediatelySnapToElement(0);
		}

		/// <summary>
		/// A fix row starts at 10000 and a regular row at 20000, and 5000 is added when
		/// unaffordable. Example: an unaffordable regular row gets 25000, an affordable fix row
		/// 10000. The resulting order is dependency, fix affordable, fix unaffordable, regular
		/// affordable, regular unaffordable. Affordability is checked against UpgradeCost, which
		/// may be the discounted price.
		/// </summary>
		private int CalculateSortPriority(RegularUpgradeQuestListItemData data, bool isFix)
		{
			bool canPlayerAfford	= data.PlayerResources.CanAfford(data.UpgradeCost);
			int priority			= 0;

			if (isFix)
			{
				priority = 10000;
			}
			else
			{
				priority = 20000;
			}

			if (!canPlayerAfford)
			{
				priority += 5000;
			}

			return priority;
		}

		/// <summary>
		/// Throws KeyNotFoundException if the index is not registered. The click delegate is
		/// detached before the row goes back to the pool, so a reused instance does not raise
		/// clicks for the old index.
		/// </summary>
		private void UnregisterItemFromList(byte buildingIndex)
		{
			var pool		= _poolRefByBuildingIndex[buildingIndex];
			var item		= _itemByBuildingIndex[buildingIndex];
			var itemAction	= _itemClickedActionByBuildingIndex[buildingIndex];
			item.Clicked   -= itemAction;

			pool.FastDestroy(item.RootGameObject);

			_itemByBuildingIndex.Remove(buildingIndex);
			_poolRefByBuildingIndex.Remove(buildingIndex);
			_itemClickedActionByBuildingIndex.Remove(buildingIndex);
		}

		private void RegisterItemToList(byte buildingIndex,  IQuestPanelListItem listItem, FastPool pool)
		{
			bool hasElementRegistered = _itemByBuildingIndex.ContainsKey(buildingIndex);

			if (hasElementRegistered)
			{
				UnregisterItemFromList(buildingIndex);
			}

			// Captures buildingIndex so that each row reports its own index.
			Action itemClickAction = delegate {
				MideRel.Extensions.ActionExtentions.SafeInvoke(ListItemClicked, buildingIndex);
			};
			listItem.Clicked += itemClickAction;

			_itemByBuildingIndex[buildingIndex]				= listItem;
			_poolRefByBuildingIndex[buildingIndex]			= pool;
			_itemClickedActionByBuildingIndex[buildingIndex]= itemClickAction;
		}

		private void UnregisterAll()
		{
			// The keys are copied first because UnregisterItemFromList removes entries from the
			// dictionary being walked.
			foreach (var buildingIndex in new List<byte>(_itemByBuildingIndex.Keys))
			{
				UnregisterItemFromList(buildingIndex);
			}
		}

		private IOrderedEnumerable<IQuestPanelListItem> GetSortedListItems()
		{
			var items = new IQuestPanelListItem[_itemByBuildingIndex.Count];
			_itemByBuildingIndex.Values.CopyTo(items, 0);
			// OrderBy is stable, so rows with equal priority keep the dictionary's enumeration
			// order.
			return items.OrderBy(item => item.SortPriority);
		}

		/// <summary>
		/// Returns every row to its pool before the view itself is destroyed.
		/// </summary>
		protected override void OnDestroy()
		{
			UnregisterAll();
			base.OnDestroy();
		}
	}
}
