/*
 * One level-up perk: its upgrade perk type and a long amount.
 */
using BoardKings.LevelUp.Communication;

namespace BoardKings.GUI.LevelUp
{
    public interface IPerkData
    {
		UpgradePerkType PerkType { get; }
		long Amount { get; }
	}
}
