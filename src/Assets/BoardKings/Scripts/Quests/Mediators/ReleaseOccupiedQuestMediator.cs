/*
 * Mediates the release-occupied quest. A buy click requests the building upgrade when the player
 * can pay the upgrade's gem release price, and otherwise starts the not-enough-gems flow.
 */
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.Popup.Signals;

namespace BoardKings.Quests
{
  public class ReleaseOccupiedQuestMediator : BaseBuildingQuestMediator
  {
    [Inject]
    public ReleaseOccupiedQuestView MediatedBuildingQuestView { get; private set; }

    [Inject]
    public StartNotEnoughGemsSignal StartNotEnoughGemsSignal { get; private set; }

    #region AbstractMethods

    protected override BaseBuildingQuestView MediatedBaseBuildingQuestView
    {
      get { return MediatedBuildingQuestView; }
    }

    protected override void UpdateViewAffordability()
    {
      MediatedBuildingQuestView.UpdateAvailableFunds( ResourcesModel.GetPlayerResourcesClone() );
    }

    protected override void OnRequestQuestBuyClick()
    {
      // Without quest data the click does nothing.
      if( MediatedBaseBuildingQuestView.QuestData == null )
        return;

      if( CanAffordUpgrade( MediatedBaseBuildingQuestView.QuestData.UpgradeData ) )
      {
        var data = MediatedBaseBuildingQuestView.QuestData.UpgradeData;
        // Uses the same upgrade data that CanAffordUpgrade checked.
        RequestBuildingUpgradeSignal.Dispatch( data, false );
      }
      else
      {
        StartNotEnoughGemsSignal.Dispatch( BottomPanelViewType.None, true );
      }
    }

    /// <summary>
    /// Upgrades without a release-with-gems price count as unaffordable, so their clicks always
    /// start the not-enough-gems flow.
    /// </summary>
    protected override bool CanAffordUpgrade(BuildingUpgradeData upgradeData)
    {
      return upgradeData.ReleaseOccupiedWithGems.HasValue
        && ResourcesModel.CanPlayerAffordResource( upgradeData.ReleaseOccupiedWithGems.Value );
    }

    #endregion
  }
}
