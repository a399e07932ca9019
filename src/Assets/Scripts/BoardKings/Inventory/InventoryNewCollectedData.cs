/*
 * Tracks inventory items that have been collected but not yet marked as seen. Avatar and dice ids
 * are kept in lists, while themes are kept only as a count. The copy constructor reuses the
 * source's lists rather than copying them and replaces missing lists with empty ones.
 */
using System.Collections.Generic;

namespace BoardKings.Inventory
{
	public class InventoryNewCollectedData
	{
		public InventoryNewCollectedData()
		{
			NewAvatars = new List<int>();
			NewDice = new List<int>();
			NewThemesCount = 0;
		}

		public InventoryNewCollectedData(InventoryNewCollectedData clone)
		{
			NewAvatars = clone.NewAvatars ?? new List<int>();
			NewDice = clone.NewDice ?? new List<int>();
			NewThemesCount = clone.NewThemesCount;
		}

		public List<int> NewAvatars { get; private set; }


		public List<int> NewDice { get; private set; }

		public int NewThemesCount { get; private set; }

		public void AddNewAvatar(int avatarId)
		{
			NewAvatars.Add(avatarId);
		}

		public void AddNewDice(int diceId)
		{
			NewDice.Add(diceId);
		}

		public void NewThemeAdded()
		{
			NewThemesCount += 1;
		}

		public bool IsAvatarNew(int avatarId)
		{
			return NewAvatars.Contains(avatarId);
		}

		public bool IsDiceNew(int diceId)
		{
			return NewDice.Contains(diceId);
		}

		/// <summary>
		/// Duplicates count each time, so adding avatar 3 twice plus one theme gives a total of 3.
		/// </summary>
		public int GetAllCount()
		{
			return NewAvatars.Count + NewDice.Count + NewThemesCount;
		}
	} 
}
