/*
 * Byte-backed avatar tiers, from Basic at zero through Rainbow at three.
 */
namespace BoardKings.Player
{
	public enum AvatarType : byte
	{
		Basic = 0,
		Silver,
		Gold,
		Rainbow,
	}
}
