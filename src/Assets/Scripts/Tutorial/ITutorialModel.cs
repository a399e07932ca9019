/*
 * Contract for the tutorial model: it holds the persisted tutorial state, initializes, finishes,
 * saves and clears it, and supplies tutorial players by public id and a random avatar number.
 */
using System.Collections.Generic;
using BoardKings.Player;

namespace BoardKings.Tutorial
{
	public interface ITutorialModel
	{
		TutorialPersistentData TutorialState { get; }

		bool IsUnconvertedTutorialPlayer { get; }

		bool IsTutorialInProgress { get; }

		void InitializeTutorialState();

		void ApplyTutorialFinishedState();

		void SaveTutorialState();

		void ClearUnconvertedTutorialState();

		void ApplyRandomTutorialPlayers(List<BasePlayer> tutorialPlayers);

		MinglePlayer GetTutorialPlayer(string publicPlayerId);

		int GenerateRandomAvatarNonSelected();
	}
}
