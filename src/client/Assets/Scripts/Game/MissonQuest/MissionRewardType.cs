namespace BoardKings.MissonQuest
{
	public enum MissionRewardType
	{
		Empty = 0,
		Gem,
		Roll,
		Coin,
		MissionEnergy,

		// the name another version of the platformer uses
		None = Empty
	}
}
