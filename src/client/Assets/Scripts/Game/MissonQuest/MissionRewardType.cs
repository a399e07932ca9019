namespace BoardKings.MissonQuest
{
	public enum MissionRewardType
	{
		Empty = 0,
		Gem,
		Roll,
		Coin,
		MissionEnergy
	}
}
