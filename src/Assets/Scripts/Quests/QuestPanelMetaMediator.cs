/*
 * drives one pooled building quest marker from player and building data. Each data change, the
 * view's SetupFinished, Start and every hand-out from the pool recompute the quest's
 * affordability, adjust it by quest type, and pass it to QuestPanelMetaView together with a
 * resource snapshot and the progression progress, and the view picks a matching sub view. Entering
 * the sale-affordable state is counted once in session analytics.
 */
using BoardKings.Analytics;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Player.Signals;
using strange.extensions.mediation.impl;

namespace BoardKings.Quests
{
    public class QuestPanelMetaMediator : Mediator, IFastPoolItem
    {
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public StartupSequenceCompleteSignal StartupSequenceCompleteSignal { get; private set; }

        [Inject]
        public QuestPanelMetaView QuestPanelMetaView { get; set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

        [Inject]
        public BuildingDataChangedSignal BuildingDataChangedSignal { get; set; }

        [Inject]
        public IQuestModel QuestModel { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        public void Start()
        {
            OnPlayerdataChanged();
        }

        public override void OnRegister()
        {
            base.OnRegister();

            PlayerDataChangedSignal.AddListener(OnPlayerdataChanged);
            BuildingDataChangedSignal.AddListener(OnPlayerdataChanged);
            QuestPanelMetaView.SetupFinished.AddListener(OnViewSetup);
        }

        public override void OnRemove()
        {
            PlayerDataChangedSignal.RemoveListener(OnPlayerdataChanged);
            BuildingDataChangedSignal.RemoveListener(OnPlayerdataChanged);
            QuestPanelMetaView.SetupFinished.RemoveListener(OnViewSetup);

            base.OnRemove();
        }

        /// <summary>
        /// called each time the pool hands this marker out: listeners are registered again and the
        /// view is refreshed at once
        /// </summary>
        public virtual void OnFastInstantiate()
        {
            OnRegister();
            QuestPanelMetaView.OnInstatiate();

            OnPlayerdataChanged();
        }

        /// <summary>
        /// undoes OnFastInstantiate when the marker goes back to the pool; Reset clears the view's
        /// setup flag, so data changes are ignored until its next Setup
        /// </summary>
        public virtual void OnFastDestroy()
        {
            OnRemove();
            QuestPanelMetaView.Reset();
        }

        /// <summary>
        /// null until the first refresh; keeps the previous raw result, so a sale offer is counted
        /// only on entering AffordableWithSale. For example, Affordable followed by
        /// AffordableWithSale counts one, and a further AffordableWithSale counts none. It is not
        /// cleared when the marker returns to the pool
        /// </summary>
        private BuildingAffordableType? _lastBuildingAffordableType;

        private void OnPlayerdataChanged()
        {
            var currentProgress = QuestModel.ActiveProgressionQuest != null
                ? QuestModel.ActiveProgressionQuest.CurrentProgress
                : 0;

            // the raw result is what analytics tracks; the type-adjusted result below is what the
            // view sees
            var buildingAffordable = QuestModel.CanPlayerAffordBuildingUpgrade(QuestPanelMetaView.QuestData.UpgradeData);
            var quedAffordable = CheckBuildingAffordability(buildingAffordable);
            var playerResources = PlayerModel.GetPlayerResourcesClone();

            if (buildingAffordable == BuildingAffordableType.AffordableWithSale)
            {
                if (_lastBuildingAffordableType.HasValue == false || _lastBuildingAffordableType.Value != buildingAffordable)
                {
                    if (BKAnalyticsManager.IsInSession)
                    {
                        BKAnalyticsManager.SessionStatistics.IncrementSalesOffers();
                    }
                }
            }

            _lastBuildingAffordableType = buildingAffordable;

            QuestPanelMetaView.OnPlayerDataChange(quedAffordable, playerResources, currentProgress);
        }

        /// <summary>
        /// Dependency quests outside the tutorial always count as affordable, and Regular quests
        /// pass through unchanged. Every other case, Dependency during the tutorial included, maps
        /// Affordable to AffordableWithGems and anything else to NotAffordable; for example, a
        /// Repair quest reported AffordableWithSale becomes NotAffordable, and its sub view goes
        /// back to the pool
        /// </summary>
        private BuildingAffordableType CheckBuildingAffordability(BuildingAffordableType buildingAffordable)
        {

            switch (QuestPanelMetaView.QuestData.UpgradeData.QuestType)
            {
                case QuestType.Dependency:
                    if (false == PlayerModel.IsOnTutorial)
                    {
                        return BuildingAffordableType.Affordable;
                    }

                    break;

                case QuestType.Regular:
                    return buildingAffordable;
            }

            return buildingAffordable == BuildingAffordableType.Affordable
                ? BuildingAffordableType.AffordableWithGems
                : BuildingAffordableType.NotAffordable;
        }

        /// <summary>
        /// SetupFinished fires from the view's Setup, so new quest data is shown with a fresh
        /// affordability result straight away
        /// </summary>
        private void OnViewSetup()
        {
            OnPlayerdataChanged();
        }
    }
}
