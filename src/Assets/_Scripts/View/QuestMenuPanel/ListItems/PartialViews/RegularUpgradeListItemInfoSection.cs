/*
 * Fills a regular upgrade's info area with the levels, two stat rows and the avatars. Each stat
 * row shows a current value and its gain, and the avatar loading is handed to the base class last.
 */
using UnityEngine;

using UnityEngine.UI;


using RSG;



namespace BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews{

	public class RegularUpgradeListItemInfoSection : BaseQuestListItemInfoSection {

		const string BONUS_TEXT_FORMAT = "+{0}";
		[SerializeField] Text _preUpgradeLevelText;
		[SerializeField] Text _postUpgradeLevelText;

		[SerializeField] Text _existingScoreText;
		[SerializeField] Text _scoreGainedFromUpgradeText;

		[SerializeField] Text _existingStepOnGainText;
		[SerializeField] Text _stepOnGainedFromUpgradeText;



		/// <summary>
		/// With a score of 120 and a gain of 15, the row reads "120" and "+15". The step-on row is
		/// formatted the same way. All six text fields must be assigned.
		/// </summary>
		public void Populate(IPromise<Sprite> preUpgradeSpritePromise, IPromise<Sprite> postUpgradeSpritePromise, int preUpgradeLevel, int postUpgradeLevel, int currentScore, int scoreGainedFromUpgrade, int currentStepOnGain, int stepOnGainFromUpgrade){
			_preUpgradeLevelText.text = preUpgradeLevel.ToString();
			_postUpgradeLevelText.text = postUpgradeLevel.ToString();

			_existingScoreText.text = currentScore.ToString();
			_scoreGainedFromUpgradeText.text = string.Format(BONUS_TEXT_FORMAT, scoreGainedFromUpgrade);

			_existingStepOnGainText.text = currentStepOnGain.ToString();
			_stepOnGainedFromUpgradeText.text = string.Format(BONUS_TEXT_FORMAT, stepOnGainFromUpgrade);

			PopulateImages(preUpgradeSpritePromise, postUpgradeSpritePromise);
		}
	}
}
