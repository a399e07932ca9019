/*
 * Copies a PerkData's type, item type, buy token, refill flags and amount into a subclass that
 * also carries capacity indicator parameters for the panel.
 */
using BoardKings.LevelUp.Communication;
using BoardKings.LevelUp.Signals;

namespace BoardKings.GUI.LevelUp
{
	public class PerkDataWrapper : PerkData
	{
		public PerkDataWrapper(PerkData original)
		{
			PerkType = original.PerkType;
			ItemType = original.ItemType;

			BuyToken = original.BuyToken;
			RefillEnergy = original.RefillEnergy;
			RefillEnergyToMax = original.RefillEnergyToMax;
			Amount = original.Amount;
		}

		/// <summary>
		/// Not copied by the constructor; it stays null until set.
		/// </summary>
		public CapacityIndicatorParameters CapacityIndicatorParameters { get; set; }
	}
}
