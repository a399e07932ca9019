/*
 * Fills a list item's info area for a dependency quest. Populate writes the level, resource and
 * dependency visuals at once and then hands the avatar promises to the base class. SetProgression
 * is a separate call that drives an optional score slider.
 */
using UnityEngine;

using UnityEngine.UI;


using RSG;



namespace BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews{

	public class DependencyQuestListItemInfoSection : BaseQuestListItemInfoSection {

		const string BONUS_TEXT_FORMAT = "+{0}";

		[SerializeField] Text _preUpgradeLevelText;
		[SerializeField] Text _postUpgradeLevelText;

		[SerializeField] Text _existingResourceText;
		[SerializeField] Text _resourcesGainedFromUpgradeText;

		[SerializeField] Image[] _rewardIcons;

		[SerializeField] Slider _progressionSlider;
		[SerializeField] Image _progressionSliderColorTarget;

		[SerializeField] Image _dependencyIcon;
		[SerializeField] Image _dependencyIconColorTarget;



		/// <summary>
		/// Every serialized field used here except the slider must be assigned. The texts and icons
		/// update at once; the avatars follow when their promises resolve.
		/// </summary>
		public void Populate(IPromise<Sprite> preUpgradeSpritePromise, IPromise<Sprite> postUpgradeSpritePromise, Sprite rewardSprite, int preUpgradeLevel, int postUpgradeLevel, int currentRewardAmount, int rewardAmountGainedFromUpgrade, Sprite dependencySprite, Color dependencyColor){
			_preUpgradeLevelText.text = preUpgradeLevel.ToString();
			_postUpgradeLevelText.text = postUpgradeLevel.ToString();

			_existingResourceText.text = currentRewardAmount.ToString();
			// A gain of 5 is shown as "+5".
			_resourcesGainedFromUpgradeText.text = string.Format(BONUS_TEXT_FORMAT, rewardAmountGainedFromUpgrade);

			_dependencyIcon.sprite = dependencySprite;
			_dependencyIconColorTarget.color = dependencyColor;

			// Every reward icon gets the same sprite; an empty array simply changes nothing.
			foreach(var rewardIcon in _rewardIcons){
				rewardIcon.sprite = rewardSprite;
			}

			PopulateImages(preUpgradeSpritePromise, postUpgradeSpritePromise);
		}

		/// <summary>
		/// The color target is only touched when the slider exists. With min 10, required 50 and
		/// current 30, the slider sits halfway, because (30 − 10) / (50 − 10) = 0.5.
		/// </summary>
		public void SetProgression(int requiredScore, int currentScore, int minScore, Color color){
			if (_progressionSlider != null){
				_progressionSlider.minValue = minScore;
				_progressionSlider.maxValue = requiredScore;

				_progressionSlider.value = currentScore;

				_progressionSliderColorTarget.color = color;
			}
		}
	}



}
