/*
 * Groups a progression level and its score with the progress bar entries rewarded in that level.
 */
using BoardKings.Progression.Communication;
using System.Collections.Generic;

namespace BoardKings.Progression.Data
{
	public class ProgressBarLevel
	{
		public int Level { get; set; }
		public int Score { get; set; }
		public List<ProgressBarEntry> RewardsInLevel { get; set; }
	}
}
