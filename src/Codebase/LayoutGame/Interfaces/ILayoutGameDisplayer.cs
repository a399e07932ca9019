/*
 * Layout mini-game displayer. Initialize takes the game data, the exported asset, the UI and an
 * own-board flag and returns value data. There is a separate not-available setup,
 * StartGameOperation returns a promise, and two Transform signals concern rewards.
 */
using BoardKings.Game.DisplayManager;
using MiniGames;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.LayoutGame
{
	public interface ILayoutGameDisplayer : IDisplayer
	{
		Signal<Transform> OnGameFinishedReward { get; }
		Signal<Transform> OnPrepareForReward { get; }

		MiniGameDataValues Initialize(LayoutGameData data, MiniGameExportData layoutGameAsset, ILayoutGameUIDispalyer ui, bool ownBoard);
		void SetUpNotAvailableState(MiniGameExportData layoutGameAsset);
		IPromise StartGameOperation();
		void Dispose();
	}
}
