/*
 * One progress bar entry: score, upgrade perk type, and new-layout flag.
 */
namespace BoardKings.Progression.Communication
{
	public class ProgressBarEntry
	{
		public int Score { get; set; }
		public BoardKings.LevelUp.Communication.UpgradePerkType PerkType { get; set; }
		public bool IsNewLayout { get; set; }
	}
}
