/*
 * Records in LoginContext that a login happened before the tutorial, and whether the tutorial was
 * just finished.
 */
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Player;
using strange.extensions.command.impl;

namespace BoardKings.Game.Commands
{
	public class StartInstantLoginCommand : Command
	{
		[Inject]
		public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public bool ParamFinishTutorial { get; private set; }

		[Inject]
		public LoginContext LoginContext { get; private set; }

		public override void Execute()
		{
			LoginContext.PreTutorialLoginOccured = true;
			LoginContext.JustFinishedTutorial = ParamFinishTutorial;

			// The avatar and name are carried into the login context only when the tutorial
			// feature is on, the tutorial is being finished and the player is still on it.
			if (FeatureFlagsModel.TutorialFeature && ParamFinishTutorial && PlayerModel.IsOnTutorial)
			{
				LoginContext.SelectedAvatarId = PlayerModel.AvatarId;
				LoginContext.ChosenPlayerName = PlayerModel.Name;
			}
		}
	}
}
