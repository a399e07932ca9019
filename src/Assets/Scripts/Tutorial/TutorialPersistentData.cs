using System;
using System.Collections.Generic;
using BoardKings.Economy;

namespace BoardKings.Tutorial
{
	/**
	 * @description
	 * Variables that persist between login sesssions. IF TUTORIAL IS IN PROGRESS!
	 **/
	[Serializable]
	public class TutorialPersistentData
	{
		//important for upgrading an unconverted tutorial player
		public string PlayerId { get; set; }

		public int CurrentStepNumber { get; set; }

		public int? SelectedAvatar { get; set; }

		public string ChosenPlayerName { get; set; }

		public bool IsTutorialFinished { get; set; }

		public BKResource? LoginRewards { get; set; }

		public string ForbiddenWords { get; set; }

		public string NameRegex { get; set; }

		public List<int> AvailableAvatarIds { get; set; }
	}
}
