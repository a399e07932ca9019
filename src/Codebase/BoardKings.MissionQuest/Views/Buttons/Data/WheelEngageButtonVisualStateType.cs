/*
 * Visual states of the wheel engage button, including Hidden.
 */
namespace BoardKings.GUI.MissonQuest
{
	public enum WheelEngageButtonVisualStateType
	{
		Idle,
		Spin,
		Disabled,
		Hidden
	}
}
