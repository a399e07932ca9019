namespace BoardKings.Services
{
	public interface IPlayerEngagementService
	{
		string RetainEngagement();

		void ReleaseEngagement( string token );

		bool IsPlayerEngaged { get; }

		bool CanOpenStickerPacks { get; }

		bool CanOpenMissionQuest { get; }
	}
}
