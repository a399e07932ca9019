/*
 * Shows a cost as up to three rows: cash, carrots (the cost's Keys) and gems (its
 * PremiumCurrency). Each row is visible only for an amount above zero and is colored lit or unlit.
 * The InternalPopulate overloads narrow from funds down to per-row flags, and the cannot-afford
 * container shows only in CannotAfford mode.
 */
using UnityEngine;

using UnityEngine.UI;

using BoardKings.Economy;
using BoardKings.Utils;



namespace BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews{

	public class BasePricingSection : MonoBehaviour {

		public enum DisplayMode{
			Enabled, CannotAfford
		}

		[SerializeField] GameObject _cashRow;
		[SerializeField] Text _cashText;
		[SerializeField] GameObject _carrotRow;
		[SerializeField] Text _carrotText;
		[SerializeField] GameObject _gemsRow;
		[SerializeField] Text _gemsText;

		[SerializeField] Color _litColor = Color.white;
		[SerializeField] Color _unlitColor = Color.red;
		[SerializeField] GameObject _cannotAffordModeContainer;

		protected void InternalPopulate(BKResource resourceCost, BKResource availableFunds){
			InternalPopulate(availableFunds.CanAfford(resourceCost) ? DisplayMode.Enabled : DisplayMode.CannotAfford, resourceCost, availableFunds);
		}

		/// <summary>
		/// Each row is lit when the funds of that currency alone are at least its cost. For
		/// example, a cost of 100 cash against 200 lights the cash row, while 5 gems against 2
		/// leaves the gems row unlit.
		/// </summary>
		protected void InternalPopulate(DisplayMode displayMode, BKResource resourceCost, BKResource availableFunds){
			InternalPopulate(displayMode, resourceCost,
				availableFunds.Cash >= resourceCost.Cash,
				availableFunds.Keys >= resourceCost.Keys,
				availableFunds.PremiumCurrency >= resourceCost.PremiumCurrency);
		}

		protected void InternalPopulate(DisplayMode displayMode, BKResource resourceCost, bool cashRowLit, bool carrotRowLit, bool gemsRowLit){
			PopulateRow(_cashRow, _cashText, resourceCost.Cash, cashRowLit);
			PopulateRow(_carrotRow, _carrotText, resourceCost.Keys, carrotRowLit);
			PopulateRow(_gemsRow, _gemsText, resourceCost.PremiumCurrency, gemsRowLit);

			if(_cannotAffordModeContainer != null){
				_cannotAffordModeContainer.SetActive(displayMode == DisplayMode.CannotAfford);
			}
		}

		/// <summary>
		/// Any unassigned row or text is skipped, so a prefab may leave a currency out. A zero
		/// amount hides the row, but its text is still written.
		/// </summary>
		void PopulateRow(GameObject row, Text amountText, long amount, bool lit){
			if(row != null){
				row.SetActive(amount > 0);
			}

			if(amountText != null){
				amountText.text = amount.GetShortSuffixedNumberDisplay();
				amountText.color = lit ? _litColor : _unlitColor;
			}
		}
	}
}
