using BoardKings.Economy;

namespace BoardKings.Quests
{
    // A building quest whose discounted price the player can afford: shows the sale price.
    public class SaleQuestView : BuildingQuestView
    {
        public override void UpdateAvailableFunds(BKResource availableFunds, int currentScore = 0)
        {
            var upgradeData = QuestData.UpgradeData;
            _resourceDisplay.Populate(upgradeData.DiscountedPrice ?? upgradeData.Price, availableFunds);
        }
    }
}
