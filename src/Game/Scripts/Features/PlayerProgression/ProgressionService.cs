/*
 * Exposes the player's progression state, derived from the board and quest models: the progression
 * level, the building type targeted by the active progression quest, and progress within the level
 * as an integer percentage. Changes are relayed through ProgressionChangedSignal. It dispatches
 * true once when the player's own board data is first initialized. It dispatches false when quest
 * data changes or a different next-level pack style is set. It also keeps the perk popup data from
 * the latest level-up. Listeners are added in Initialize and removed in Deconstruct.
 */
using System;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.LoginSettings;
using BoardKings.LevelUp.Communication;
using BoardKings.LevelUp.Signals;
using BoardKings.Player;
using BoardKings.Board.Signals;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using strange.extensions.signal.impl;

namespace BoardKings.Progression
{
    public class ProgressionService : IProgressionService
    {
        [Inject]
        public IBoardModel BoardModel { get; private set; }
        [Inject]
        public IQuestModel QuestModel { get; private set; }

        [Inject]
        public ILoginSettingsModel LoginSettingModel { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public OwnBoardDataInitializedSignal OwnBoardDataInitializedSignal { get; private set; }

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; private set; }
        
        [Inject]
        public LevelUpSignal LevelUpSignal { get; private set; }

        public UpgradePerkPopupData UpgradePerkPopupData { get; set; }

        /// <summary>
        /// Empty when there is no active progression quest or the quest's building id is not found
        /// on the board.
        /// </summary>
        public BuildingType ActiveProgressionType
        {
            get
            {
                var activeProgressionQuest = QuestModel.ActiveProgressionQuest;
                if (activeProgressionQuest == null)
                {
                    return BuildingType.Empty;
                }

                var buildingData = BoardModel.GetBuildingById(activeProgressionQuest.BuildingIndexToUpgrade);
                if (buildingData == null)
                {
                    return BuildingType.Empty;
                }

                return buildingData.Type;
            }
        }

        public BuildingUpgradeData ActiveProgressionQuest => QuestModel.ActiveProgressionQuest;

        public int ProgressionLevel => BoardModel.OwnProgressionLevel;

        public int ProgressInLevel => CalculateProgressionPercentage();
        /// <summary>
        /// A plain property: setting it dispatches nothing, unlike NextLevelPackStyle.
        /// </summary>
        public int? NextLayoutAtLevel { get; set; }

		
		private string _nextLevelPackStyle;
		public string NextLevelPackStyle
		{
			get
			{
				return _nextLevelPackStyle;
			}
			set
			{
				// Assigning the same style again is ignored, so listeners are notified only on a
				// real change.
				if (_nextLevelPackStyle == value)
				{
					return;
				}

				_nextLevelPackStyle = value;
				NotifyProgressionChanged();
			}
		}

        private Signal<bool> _progressionChangedSignal =
            new Signal<bool>();
        public Signal<bool> ProgressionChangedSignal
        {
            get
            {
                return _progressionChangedSignal;
            }
        }

        [PostConstruct]
        public void Initialize()
        {
            OwnBoardDataInitializedSignal.AddListener(OnBoardInitialized);
            // notify that something changed in the progression status
            QuestDataChangedSignal.AddListener(NotifyProgressionChanged);
            LevelUpSignal.AddListener(OnLevelUp);
        }

        [Deconstruct]
        public void Deconstruct()
        {
            OwnBoardDataInitializedSignal.RemoveListener(OnBoardInitialized);
            QuestDataChangedSignal.RemoveListener(NotifyProgressionChanged);
            LevelUpSignal.RemoveListener(OnLevelUp);
        }
        
        public void OnLevelUp(LevelUpSignalContext context)
        {
        	UpgradePerkPopupData = context.PerksData;
        }

        private void NotifyProgressionChanged()
        {
            ProgressionChangedSignal.Dispatch(false);
        }

        /// <summary>
        /// One-shot: it removes itself after the first dispatch, so the true flag is sent only for
        /// the initial board load.
        /// </summary>
        private void OnBoardInitialized()
        {
            ProgressionChangedSignal.Dispatch(true);
            OwnBoardDataInitializedSignal.RemoveListener(OnBoardInitialized);
        }

        /// <summary>
        /// Progress is measured from the quest's minimum. With min 100, current 150 and target 300
        /// it computes 50 / 200 = 0.25, which gives 25; the cast to int truncates. Dividing as
        /// float keeps the fraction.
        /// </summary>
        private int CalculateProgressionPercentage()
        {
            if (ActiveProgressionQuest == null)
            {
                return 0;
            }

            var progressRelativeToMin = ActiveProgressionQuest.CurrentProgress - ActiveProgressionQuest.MinimumProgress;
            var progressRealtiveToMax = ActiveProgressionQuest.TargetProgress - ActiveProgressionQuest.MinimumProgress;
            var progressComparison = progressRelativeToMin / (float) progressRealtiveToMax;
            var progressInPercentage = progressComparison * 100;

            return (int) progressInPercentage;
        }
    }
}
