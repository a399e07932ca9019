/*
 * Identifiers of UI panels such as challenge, mission, sticker and tournament panels; None comes
 * first, so a default zero value names no panel.
 */
namespace BoardKings.Utils.GUI
{
	public enum UIPanelType
	{
		None,
		ChallengeCounterUI,
		ChallengeWinLosePopup,
		ComingSoonBar,
		FreeEconomyPerksAnimation,
		GlobalChallengeUI,
		Inventory,
		LandmarkBar,
		MissionPanel,
		MissionQuestCounterUI,
		PlatformerUI,
		ProgressionMap,
		QuestMenuPanel,
		SinglePlayerChallengeUI,
		StickerAlbumCompletedUI,
		StickerAlbumUI,
		StickerInventoryUI,
		StickerRewardUI,
		StickerSetCompletedUI,
		TournamentCampaignUI,
		TournamentCounterUI,
	}
}
