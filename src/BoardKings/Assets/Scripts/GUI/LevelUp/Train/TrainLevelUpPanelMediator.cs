/*
 * Supplies the train level-up panel, which reacts to Airport-type upgrades, with roll values
 * cached from TrainLevelUpMaxEnergyUpdatedSignal. UpdateEnergy stores the last dispatched current,
 * old max and new max energy, and PassDataToView copies them to the view. That signal must
 * therefore fire before the panel plays; otherwise the view gets the previous values, or zeros if
 * none arrived.
 */
using BoardKings.Building;
using BoardKings.Building.Signals;
using RSG;

namespace BoardKings.GUI.LevelUp
{
    public class TrainLevelUpPanelMediator : BaseLevelUpPanelMediator<TrainLevelUpPanelView>
    {
        private int _oldMaxEnergy;
        private int _newMaxEnergy;
        private int _currentEnergy;

        [Inject]
        public TrainLevelUpMaxEnergyUpdatedSignal TrainLevelUpMaxEnergyUpdatedSignal { get; set; }

        protected override BuildingType ProgressionType
        {
            get { return BuildingType.Airport; }
        }

        public override void OnRegister()
        {
            // Subscribed for the mediator's whole registration and removed again in OnRemove.
            TrainLevelUpMaxEnergyUpdatedSignal.AddListener(UpdateEnergy);
            base.OnRegister();
        }

        public override void OnRemove()
        {
            TrainLevelUpMaxEnergyUpdatedSignal.RemoveListener(UpdateEnergy);
            base.OnRemove();
        }

        private void UpdateEnergy(int currentEnergy, int oldMaxEnergy, int newMaxEnergy)
        {
            _currentEnergy = currentEnergy;
            _oldMaxEnergy = oldMaxEnergy;
            _newMaxEnergy = newMaxEnergy;
        }

        protected override void PassDataToView(BuildingData building)
        {
            MediatedView.CurrentRolls = _currentEnergy;
            MediatedView.OldMaxRolls = _oldMaxEnergy;
            MediatedView.NewMaxRolls = _newMaxEnergy;
        }
    }
}
