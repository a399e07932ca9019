/*
 * The ways a login session can start: manual selection, device or Facebook.
 */
namespace BoardKings.Game
{
	public enum BKSessionType
	{
		ManualLoginSelection,
		Device,
		Facebook
	}
}
