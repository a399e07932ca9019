/*
 * Shop perk kinds, with None at 0 as the default.
 */
namespace BoardKings.GUI.Shop
{
	public enum PerksType
	{
		None,
		Party,
		Gift,
		HyperPower,
		RockNRoll,
		Turbo,
		StickerPack
    }
}
