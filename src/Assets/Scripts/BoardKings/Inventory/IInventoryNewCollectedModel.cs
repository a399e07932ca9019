/*
 * Contract for tracking which avatars and dice are newly collected, counting them, clearing them
 * all, and exposing a CollectionChanged signal.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Inventory
{
	public interface IInventoryNewCollectedModel
	{
		Signal CollectionChanged { get; }

		int GetNewCollectedCount();

		void AddNewAvatar(int avatarId);

		void AddNewDice(int diceId);

		void NewThemeAdded();

		bool IsAvatarNew(int avatarId);

		bool IsDiceNew(int diceId);

		void ResetAllItems();
	}
}
