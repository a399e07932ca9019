/*
 * Colour set for the confirm button's base, fill, shine and text.
 */
using UnityEngine;

namespace BoardKings.GUI.Trial.Challenge.Configuration
{
	[System.Serializable]
	public class ChallengeUIConfirmButtonVisualConfiguration
	{
		public Color BaseColor;
		public Color FillColor;
		public Color ShineColor;
		public Color TextColor;
	}
}
