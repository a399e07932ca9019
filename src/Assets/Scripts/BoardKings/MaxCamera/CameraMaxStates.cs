/*
 * Three camera states: UserFree is zero, UserZoom is one and Cinematic is two.
 */
namespace BoardKings.MaxCamera
{
	public enum CameraMaxStatesType
	{
		UserFree = 0,
		UserZoom,
		Cinematic
	}
}
