/*
 * Serializable holder of what a reward panel shows: resources, a landmark and an optional sticker
 * pack. All three are set once in the constructor and have private setters.
 */
using BoardKings.Economy;
using BoardKings.Landmarks.Data;

namespace BoardKings.GUI.MissionQuest
{
	using System;

	[Serializable]
	public class RewardPanelVisualData
	{
		public RewardPanelVisualData(BKResource resources, LandmarkData landmark, StickerPackUIVisualData? stickerPack)
		{
			Resources = resources;
			Landmark = landmark;
			StickerPack = stickerPack;
		}

		public BKResource Resources { get; private set; }

		public LandmarkData Landmark { get; private set; }

		/// <summary>
		/// Nullable, so a reward can be built with no sticker pack.
		/// </summary>
		public StickerPackUIVisualData? StickerPack { get; private set; }
	}
}
