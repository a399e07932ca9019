using System.Collections.Generic;
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.Tutorial
{
	public interface ITutorialModel
	{
		TutorialPersistentData TutorialState { get; }

		bool IsUnconvertedTutorialPlayer { get; }

		bool IsTutorialInProgress { get; }

		bool FinishedTutorialWithoutConverting { get; }

		void InitializeTutorialState();

		void InitializeTutorialState(ServerResponseLogin loginResponse, bool clearState);

		ServerResponseLogin GetPreRecordedState();

		void ApplyTutorialFinishedState();

		void SaveTutorialState();

		void ClearUnconvertedTutorialState();

		void ApplyRandomTutorialPlayers(List<BasePlayer> tutorialPlayers);

		MinglePlayer GetTutorialPlayer(string publicPlayerId);

		int GenerateRandomAvatarNonSelected();
	}
}
