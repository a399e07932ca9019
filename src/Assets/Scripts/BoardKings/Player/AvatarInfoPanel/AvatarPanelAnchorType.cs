/*
 * Five anchor positions for the avatar panel, from Top at zero to Height at four.
 */
namespace BoardKings.Player.AvatarInfoPanel
{
	public enum AvatarPanelAnchorType
	{
		Top, Left, Right, Low, Height
	}
}
