/*
 * Quest progress stored in one byte, with Locked at 0, so an unset value reads as Locked.
 */
namespace BoardKings.Building
{
	public enum QuestState : byte
	{
		Locked = 0,
		Available = 1,
		Done = 2
	}
}
