/*
 * Serializable perk pack adding the item type and capacity indicator kind used for lookups.
 */
using System;
using BoardKings.Economy;
using BoardKings.LevelUp.Communication;

namespace BoardKings.GUI.LevelUp
{
	[Serializable]
	public class PerkPack : BasePerkPack
	{
		public PurchaseItemType ItemType;
		public LevelUpCapacityIndicatorType CapacityIndicatorType;
	}
}
