/*
 * Links one challenge tier number to its medal and win sprites.
 */
using UnityEngine;

namespace BoardKings.GUI.Trial.Challenge.Configuration
{
	[System.Serializable]
	public class ChallengeMedalConfiguration
	{
		public int Tier;
		public Sprite TierMedal;
		public Sprite TierWinImage;
	}
}
