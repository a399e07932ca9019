/*
 * Keeps the new-item flags across sessions by wrapping InventoryNewCollectedData and storing it as
 * JSON under one save key. Initialize runs after injection, creates the signal and loads the saved
 * data, so no member works before it. Every add dispatches CollectionChanged and then saves the
 * whole object.
 */
using MideRel.SaveManger;
using MideRel.Utils;
using strange.extensions.signal.impl;

namespace BoardKings.Inventory
{
	public class InventoryNewCollectedModel : IInventoryNewCollectedModel
	{
		private const string NEW_COLLECTED_DATA_PREFS_KEY = "NewCollectedInventoryItems";

		public Signal CollectionChanged { get; private set; }

		private InventoryNewCollectedData _inventoryNewCollectedData;

		[PostConstruct]
		public void Initialize()
		{
			CollectionChanged = new Signal();

			var savedData = JellySaveManager.Load(NEW_COLLECTED_DATA_PREFS_KEY, string.Empty);

			// An empty or absent entry starts with no new items. A saved entry is passed through
			// the copy constructor, so null lists from the JSON become empty lists.
			if (string.IsNullOrEmpty(savedData))
			{
				_inventoryNewCollectedData = new InventoryNewCollectedData();
			}
			else
			{
				var readObj = JsonUtil.Deserialize<InventoryNewCollectedData>(savedData);
				_inventoryNewCollectedData = new InventoryNewCollectedData(readObj);
			}
		}

		public int GetNewCollectedCount()
		{
			return _inventoryNewCollectedData.GetAllCount();
		}

		public void AddNewAvatar(int avatarId)
		{
			_inventoryNewCollectedData.AddNewAvatar(avatarId);
			NewItemCollected();
		}

		public void AddNewDice(int diceId)
		{
			_inventoryNewCollectedData.AddNewDice(diceId);
			NewItemCollected();
		}

		public void NewThemeAdded()
		{
			_inventoryNewCollectedData.NewThemeAdded();
			NewItemCollected();
		}

		public bool IsAvatarNew(int avatarId)
		{
			return _inventoryNewCollectedData.IsAvatarNew(avatarId);
		}

		public bool IsDiceNew(int diceId)
		{
			return _inventoryNewCollectedData.IsDiceNew(diceId);
		}

		/// <summary>
		/// Deletes the saved key rather than saving an empty object; the next add writes a fresh
		/// entry.
		/// </summary>
		public void ResetAllItems()
		{
			JellySaveManager.DeleteKey(NEW_COLLECTED_DATA_PREFS_KEY, false);
			_inventoryNewCollectedData = new InventoryNewCollectedData();
			CollectionChanged.Dispatch();
		}

		private void NewItemCollected()
		{
			CollectionChanged.Dispatch();
			SaveToDisk();
		}

		private void SaveToDisk()
		{
			JellySaveManager.SaveObject(NEW_COLLECTED_DATA_PREFS_KEY, _inventoryNewCollectedData, false);
		}
	}
}
