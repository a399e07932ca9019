/*
 * Five upgrade quest kinds, from DiscountQuest at zero through NewTile at four.
 */
namespace BoardKings.Quests
{
	public enum UpgradeQuestType
	{
		DiscountQuest,
		TimerRecovery,
		GemsFiller,
		GemsFillerNewTile,
		NewTile,
	}
}
