/*
 * Mediates a building quest view. It decides whether the upgrade is affordable, enables or
 * disables the view to match, and forwards buy clicks as upgrade requests. Affordability is
 * recomputed when the view raises SetupFinished, or in InternalInitialize if the view was already
 * set up; subclasses supply UpdateViewAffordability to push funds into the view. During the
 * tutorial, registration schedules a delayed bunnys-pointing signal for the quest's building,
 * which a buy click cancels, and removal cancels or hides it.
 */
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests.Signals;
using BoardKings.Utils.DelayDispatch;
using UnityEngine;

namespace BoardKings.Quests
{
    public abstract class BaseBuildingQuestMediator : BaseQuestViewMediator
    {
        private const float DELAY_BEFORE_BUNNYS_SHOWN = 6f;
        /// <summary>
        /// Result of the previous check, so the appear sound plays only on a change from
        /// unaffordable to affordable.
        /// </summary>
        private bool _wasAffordable;
        private bool _startUpCompleted;
        private bool _isBunnysShown;
        /// <summary>
        /// Set by a buy click and checked when the delayed callback fires, so a click before the
        /// delay ends suppresses the pointer.
        /// </summary>
        private bool _cancleBunnysShown;

        /// <summary>
        /// Token of the pending delayed dispatch; empty means nothing is pending.
        /// </summary>
        private string _bunnysToken = string.Empty;

        protected abstract BaseBuildingQuestView MediatedBaseBuildingQuestView { get; }

        protected abstract void UpdateViewAffordability();
        
        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public RequestBuildingUpgradeSignal RequestBuildingUpgradeSignal { get; set;}

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

        [Inject]
        public StartupSequenceCompleteSignal StartupSequenceCompleteSignal { get; private set; }

        [Inject]
        public ShowBunnysPointingToQuestSignal ShowBunnysPointingToQuestSignal { get; private set; }
        
        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; set; }

        protected override BaseQuestView MediatedBaseQuestView { get { return MediatedBaseBuildingQuestView; } }

        public override void OnRegister()
        {
            base.OnRegister();

            MediatedBaseBuildingQuestView.SetupFinished.AddListener(OnViewSetup);
            StartupSequenceCompleteSignal.AddListener(OnStartUpComplete);
            // Scheduled at registration, and only while the player is in the tutorial.
            ShowBunnysPointingToQuestOnDelay();
        }

        protected override void InternalInitialize()
        {
            // The view may finish setup before this mediator initializes; otherwise the
            // SetupFinished listener does this work later.
            if (MediatedBaseBuildingQuestView.IsSetupFinished)
            {
                SetupViewAffordability();
            }
        }

        private void OnStartUpComplete()
        {
            _startUpCompleted = true;
        }

        protected virtual void OnViewSetup()
        {
            SetupViewAffordability();
        }

        protected void SetupViewAffordability()
        {
            // Nothing happens until the view holds quest data.
            if (MediatedBaseBuildingQuestView.QuestData == null)
            {
                return;
            }

            var deployData = MediatedBaseBuildingQuestView.QuestData;

            // The view gets the current funds first, then the mediator decides whether to enable
            // or disable it.
            UpdateViewAffordability();

            var isAffordable = CanAffordUpgrade(deployData);

            if (isAffordable)
            {
                // No sound before startup completes or while the quest stays affordable; for
                // example, false then true plays it, while true then true does not.
                if (_startUpCompleted && !_wasAffordable)
                {
                    SFXManager.Play("UpgradeSignAppear");
                }

                MediatedBaseBuildingQuestView.EnableQuestView();
            }
            else
            {
                MediatedBaseBuildingQuestView.DisableQuestView();
            }

            _wasAffordable = isAffordable;
        }

        protected virtual bool CanAffordUpgrade(BuildingQuestData questData)
        {
            return CanAffordUpgrade(questData.UpgradeData);
        }

        protected virtual bool CanAffordUpgrade(BuildingUpgradeData upgradeData)
        {
            // The progress gate is checked before the price. With target 50 and current 40 this
            // returns false without asking the quest model.
            var isProgressionMeetCondition = upgradeData.TargetProgress <= upgradeData.CurrentProgress;
            if (!isProgressionMeetCondition)
            {
                return false;
            }

            var canAffordListing = this.QuestModel.CanPlayerAffordBuildingUpgrade( upgradeData );
            // Affordable only with a sale still counts as affordable.
            var isBuildingAffordable = canAffordListing == BuildingAffordableType.Affordable || canAffordListing == BuildingAffordableType.AffordableWithSale;

            return isBuildingAffordable;
        }

        protected override void OnRequestQuestBuyClick()
        {
            // Set before the null check, so a click always suppresses a pending pointer.
            _cancleBunnysShown = true;
            if (MediatedBaseBuildingQuestView.QuestData == null)
            {
                return;
            }

            RequestBuildingUpgradeSignal.Dispatch( MediatedBaseBuildingQuestView.QuestData.UpgradeData, false );
        }

        public override void OnRemove()
        {
            MediatedBaseBuildingQuestView.SetupFinished.RemoveListener(OnViewSetup);
            StartupSequenceCompleteSignal.RemoveListener(OnStartUpComplete);
            base.OnRemove();
            HideBunnysPointingToQuest();
        }


        private void ShowBunnysPointingToQuestOnDelay()
        {
            if (_isBunnysShown)
            {
                return;
            }

            if (!PlayerModel.IsOnTutorial)
            {
                return;
            }

            // A new schedule clears the cancel flag, so an earlier click does not block it.
            _bunnysToken = DelayedDispatcher.Dispatch(ShowBunnysPointingToQuest, DELAY_BEFORE_BUNNYS_SHOWN);
            _cancleBunnysShown = false;
        }

        private void ShowBunnysPointingToQuest()
        {
            if (_cancleBunnysShown || MediatedBaseBuildingQuestView.QuestData == null)
            {
                return;
            }

            // The dispatch has fired, so the token is cleared and HideBunnysPointingToQuest won't
            // try to cancel it.
            _bunnysToken = string.Empty;
            _isBunnysShown = true;

            var isRepair = false;
            if (MediatedBaseBuildingQuestView.QuestData.UpgradeData.QuestType == QuestType.Repair)
            {
                isRepair = true;
            }

            var showSignalData = new ShowBunnysPointingToQuestSignalData(MediatedBaseBuildingQuestView.QuestData.BuildingTileData.BuildingIndex, true, Vector3.zero,
                isRepair);
            ShowBunnysPointingToQuestSignal.Dispatch(showSignalData);
        }

        private void HideBunnysPointingToQuest()
        {
            // A pending dispatch is cancelled first; a pointer already shown is then hidden with a
            // false signal for the same building.
            if (_bunnysToken != string.Empty)
            {
                DelayedDispatcher.Cancel(_bunnysToken);
                _bunnysToken = string.Empty;
            }
            if (!_isBunnysShown)
            {
                return;
            }

            var showSignalData = new ShowBunnysPointingToQuestSignalData(MediatedBaseBuildingQuestView.QuestData.BuildingTileData.BuildingIndex, false);
            ShowBunnysPointingToQuestSignal.Dispatch(showSignalData);
            _isBunnysShown = false;
        }
    }
}
