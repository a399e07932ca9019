/*
 * Where a purchase was started from, with None at 0.
 */
namespace BoardKings.GUI.Shop.Communication.Signals
{
	public enum PurchaseTriggerType
    {
        None,
        TopBar,
        Menu,        
        OutOfRolls,
        OutOfGems,
        OutOfCoins,
        BuildingQuest,
        PromotionPopup,
        QuestMenu,
        LandmarkBar,
        Board,
        StarterPack,
        OneClickBuyRolls,
        /// <summary>
        /// EnergyOneClickBuy shares 12 with OneClickBuyRolls and GemsOneClickBuy shares 13 with
        /// OneClickBuyGems, so neither pair can be told apart at run time.
        /// </summary>
        EnergyOneClickBuy = OneClickBuyRolls,
        OneClickBuyGems,
        GemsOneClickBuy = OneClickBuyGems,
        OneClickBuyJuice,
        NavigationButton,
		ByMePopup,
		EnergyPurchase,
		GemsPurchase
    }
}
