/*
 * Byte-backed avatar sizes starting at one; Big aliases Large, whose value is three.
 */
namespace BoardKings.Player
{
	public enum AvatarSizeType : byte
	{
		Small = 1,
		Medium,
		Large,
		Big = Large
	}
}
