/*
 * Server reply to the sticker book login. StickerBookSetupCommand uses it only if the result is OK
 * and Book holds albums. It reads IsFTUE and LevelUpRewardPackStyleId from it and passes the whole
 * reply to the sticker book service. ComingSoon is nullable, so it can be absent.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace BoardKings.StickerSystem.Communication
{
	public class ServerResponseCollectiblesLogin : BaseServerResponse
	{
		public StickerBookDefinition Book { get; set; }
		public Dictionary<int, BKResource> StarsToResourcesMap { get; set; }
		public Dictionary<int, string> MultiplierToPackStyleMap { get; set; }
		public bool IsHidden { get; set; }
		public List<int> RewardPackLocations { get; set; }
        public List<int> LocalRewardPackLocations { get; set; }
        public bool? ComingSoon { get; set; }
		public bool IsFTUE { get; set; }
		public int TradeLockRemainingTimeInSec { get; set; }
		public string LevelUpRewardPackStyleId { get; set; }
		public StickerTriggerData[] Triggers { get; set; }
	}
}
