/*
 * Offers three Populate overloads, each forwarding unchanged to the matching InternalPopulate
 * variant of the base pricing section.
 */
using BoardKings.Economy;



namespace BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews{

	public class RegularUpgradeListItemPricingSection : BasePricingSection {

		public void Populate(BKResource resourceCost, BKResource availableFunds){
			InternalPopulate(resourceCost, availableFunds);
		}

		public void Populate(DisplayMode displayMode, BKResource resourceCost, BKResource availableFunds){
			InternalPopulate(displayMode, resourceCost, availableFunds);
		}

		/// <summary>
		/// The caller supplies which rows are lit directly, instead of giving the available funds.
		/// </summary>
		public void Populate(DisplayMode displayMode, BKResource resourceCost, bool cashRowLit, bool carrotRowLit, bool gemsRowLit){
			InternalPopulate(displayMode, resourceCost, cashRowLit, carrotRowLit, gemsRowLit);
		}
	}
}
