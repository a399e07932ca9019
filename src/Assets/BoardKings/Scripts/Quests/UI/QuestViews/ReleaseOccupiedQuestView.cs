/*
 * Shows the gem cost of releasing an occupied building and wires its buy button to the quest click
 * while the view is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Building;
using BoardKings.Utils;
using UnityEngine.Events;
using BoardKings.Economy;

namespace BoardKings.Quests
{
  public class ReleaseOccupiedQuestView : BaseBuildingQuestView
  {
    [SerializeField]
    GUI.QuestMenuPanel.ListItems.PartialViews.RegularUpgradeListItemPricingSection _resourceDisplay;


    #region MonoBehaviour

    protected override void OnEnable()
    {
      base.OnEnable();

      // Added on enable and removed on disable, which keeps one click handler per enabled period.
      _buyButton.onClick.AddListener( QuestBuyClick );
    }

    protected override void OnDisable()
    {
      _buyButton.onClick.RemoveListener( QuestBuyClick );

      base.OnDisable();
    }

    #endregion

    #region Overrided

    protected override void ApplyQuestIcon()
    {}

    protected override void ApplyQuestText()
    {}

    public override void UpdateAvailableFunds( BKResource availableFunds, int currentScore = 0 )
    {
      // The display is populated only when the upgrade has a release-with-gems price of more than
      // zero gems. In every other case it keeps whatever it showed before.
      if( QuestData.UpgradeData == null )
        return;

      if( QuestData.UpgradeData.ReleaseOccupiedWithGems.HasValue == false )
        return;

      if( QuestData.UpgradeData.ReleaseOccupiedWithGems.Value.PremiumCurrency == 0 )
        return;

      _resourceDisplay.Populate( QuestData.UpgradeData.ReleaseOccupiedWithGems.Value, availableFunds );
    }

    #endregion
  }
}
