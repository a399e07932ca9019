/*
 * Which layout a mayor chat is about: the current one or the next one.
 */
namespace BoardKings.DependencyBunnies
{
	public enum MayorChatType
	{
		CurrentLayout,
		NextLayout
	}
}
