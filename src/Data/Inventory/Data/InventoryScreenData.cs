/*
 * Containers for inventory screen state, stored as parallel arrays indexed by element position.
 * Each collection gets equal-length arrays for the image and for the new, selected and available
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.GUI.InventoryPanel;
using UnityEngine;

namespace BoardKings.Inventory.Data
{
	public class InventoryElementCommonCollectionData
	{
		public Sprite[] FlatImage;

		public bool[] IsNew;

		public bool[] IsSelected;

		public bool[] IsAvailable;

		/// <summary>
		/// A negative count makes the array creation throw OverflowException.
		/// </summary>
		public InventoryElementCommonCollectionData(int count)
		{
			FlatImage = new Sprite[count];
			IsNew = new bool[count];
			IsSelected = new bool[count];
			IsAvailable = new bool[count];
		}
	}

	public class InventoryScreenData
	{
		public Dictionary<InventoryElementType, InventoryElementCommonCollectionData> CommonElementsData;
		
		public int[] AvatarsDuplicateCount;

		public Sprite[] AvatarsTint;

		public InventoryScreenData(int avatarsCount, int diceCount)
		{
			CommonElementsData = new Dictionary<InventoryElementType, InventoryElementCommonCollectionData>();
			var types = from InventoryElementType type in Enum.GetValues(typeof(InventoryElementType)) select type;

			foreach(InventoryElementType type in types)
			{
				// Only Avatar and Dice get entries; any other InventoryElementType has none, so
				// indexing the dictionary with it throws KeyNotFoundException.
				if(type == InventoryElementType.Avatar)
					CommonElementsData.Add(type, new InventoryElementCommonCollectionData(avatarsCount));
				if(type == InventoryElementType.Dice)
					CommonElementsData.Add(type, new InventoryElementCommonCollectionData(diceCount));
			}

			// These avatar-only arrays have the same length as the avatar collection.
			AvatarsDuplicateCount = new int[avatarsCount];
			AvatarsTint = new Sprite[avatarsCount];
		}
	}
}
