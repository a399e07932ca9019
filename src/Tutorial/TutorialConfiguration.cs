/*
 * Settings that force or skip the tutorial, or pick its starting step number, which defaults to
 * -1.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.Tutorial
{
	public class TutorialConfiguration : IConfigurable
	{
		public bool ForceTutorial { get; set; }
		public bool SkipTutorial { get; set; }
		public int StartTutorialStepNumber { get; set; }

		public TutorialConfiguration()
		{
			StartTutorialStepNumber = -1;
			SkipTutorial = false;
			ForceTutorial = false;
		}
	}
}
