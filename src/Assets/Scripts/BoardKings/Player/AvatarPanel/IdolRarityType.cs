/*
 * Byte-backed idol rarities: Common is zero, Rare is one and Legendary is two.
 */
namespace BoardKings.Player
{
	public enum IdolRarityType : byte
	{
		Common = 0,
		Rare,
		Legendary
	}
}
