/*
 * Challenge login payload: the tournament login fields plus the running trial type and the start
 * and end promotion popups.
 */
using System;
using BoardKings.Promotion;
using BoardKings.Tournament.Data;
using BoardKings.Trial.Data;

namespace BoardKings.Challenge.Data
{
	[Serializable]
	public class ChallengeLoginData : TournamentLoginData
	{
		public BoardKings.Trial.Data.TrialTypes ChallengeType { get; set; }
		public PromotionPopupData StartPopup { get; set; }
		public PromotionPopupData EndPopup { get; set; }
	}
}
