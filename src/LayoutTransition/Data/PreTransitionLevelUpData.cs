/*
 * Keeps a snapshot of the energy settings from before a transition level-up. The setter copies
 * each field into an instance this object owns, so later changes to the assigned object are not
 * seen. The getter returns that internal instance, so edits made through it do change the stored
 * values.
 */
using BoardKings.LoginSettings;

namespace BoardKings.LayoutTransition.Data
{
	public class PreTransitionLevelUpData
	{
		private readonly EnergySettings _prevEnergySettings = new EnergySettings();

		public PreTransitionLevelUpData()
		{
		}

		public EnergySettings PrevEnergySettings
		{
			get { return _prevEnergySettings; }
			// A null value throws on the first field access.
			set
			{
                _prevEnergySettings.UseDoubleDice = value.UseDoubleDice;
                _prevEnergySettings.FullEnergyBase = value.FullEnergyBase;
				_prevEnergySettings.ExtraEnergyDelta = value.ExtraEnergyDelta;
				_prevEnergySettings.EnergyRefillAmount = value.EnergyRefillAmount;
				_prevEnergySettings.SuperEnergyBaseActive = value.SuperEnergyBaseActive;
				_prevEnergySettings.SuperRefillAmountActive = value.SuperRefillAmountActive;
				_prevEnergySettings.SuperRefillDurationActive = value.SuperRefillDurationActive;
				_prevEnergySettings.EnergyRefillDurationInSeconds = value.EnergyRefillDurationInSeconds;
			}
		}
	}
}
