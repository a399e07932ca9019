/*
 * Wheel engage button states: idle, spinning or disabled.
 */
namespace BoardKings.GUI.MissionQuest
{
	public enum WheelEngageButtonStateType
	{
		Idle,
		Spinning,
		Disabled
	}
}
