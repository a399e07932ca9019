/*
 * Engagement gate: RetainEngagement returns a token that ReleaseEngagement takes back. Flags and
 * two signals report engagement state and which activities are currently allowed.
 */
namespace BoardKings.Services
{
	public interface IPlayerEngagementService
	{
		bool CanParty { get; }

		string RetainEngagement();

		void ReleaseEngagement( string token );

		bool IsPlayerEngaged { get; }

		bool CanOpenStickerPacks { get; }

		bool CanOpenMissionQuest { get; }

		bool IsProcessingQuest { get; set; }

		bool CanGetPerks { get; }

		strange.extensions.signal.impl.Signal PlayerNoLongerEngagedSignal { get; }

		strange.extensions.signal.impl.Signal PlayerIsEngagedSignal { get; }
	}
}
