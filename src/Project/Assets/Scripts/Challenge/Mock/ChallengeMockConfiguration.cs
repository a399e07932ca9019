/*
 * Mock settings for a challenge: the trial mock fields plus trial type, start and end popups,
 * tournament state and a dynamic-challenge flag.
 */
using System;
using BoardKings.Promotion;
using BoardKings.Tournament.Data;
using BoardKings.Trial.Data;
using BoardKings.Trial.Mock;

namespace BoardKings.Challenge.Mock
{
	[Serializable]
	public class ChallengeMockConfiguration : TrialMockConfiguration
	{
		public TrialTypes ChallengeType { get; set; }
		public PromotionPopupData StartPopup { get; set; }
		public PromotionPopupData EndPopup { get; set; }
		public TournamentStateType ChallengeState { get; set; }
		public bool IsDynamicChallenge { get; set; }
	}
}
