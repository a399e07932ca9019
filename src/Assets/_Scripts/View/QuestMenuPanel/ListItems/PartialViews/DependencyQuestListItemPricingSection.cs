/*
 * Shows the cost of a dependency quest together with its score condition, then passes the cost and
 * funds to the base pricing logic.
 */
using UnityEngine;
using UnityEngine.UI;

using BoardKings.Economy;
using BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews;



public class DependencyQuestListItemPricingSection : BasePricingSection {



	public enum Mode{
		Enabled, CannotAfford, ConditionsUnmet
	}



	const string CONDITION_TEXT_FORMAT = "{0} / {1}";



	[SerializeField] Slider _conditionSlider;
	[SerializeField] Text _conditionText;

	[SerializeField] GameObject _conditionsUnmetModeContainer;



	public void Populate(Mode mode, BKResource resourceCost, BKResource availableResources, int requiredScore, int currentScore){
		if(_conditionText != null){
			// A current score of 7 against 10 required reads "7 / 10".
			_conditionText.text = string.Format(CONDITION_TEXT_FORMAT, currentScore, requiredScore);
		}

		if(_conditionSlider != null){
			// Only the maximum is set here, so the slider's minimum stays at its inspector value.
			_conditionSlider.maxValue = requiredScore;
			_conditionSlider.value = currentScore;
		}

		// Here the mode only controls this container; it is not passed to InternalPopulate.
		_conditionsUnmetModeContainer.SetActive(mode == Mode.ConditionsUnmet);

		InternalPopulate(resourceCost, availableResources);
	}
}
