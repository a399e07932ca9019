/*
 * How much of a response to validate: none, communication only, or all.
 */
namespace BoardKings.Game.Communication
{
	public enum ResponseValidationType
	{
		None,
		CommunicationOnly,
		All
	}
}
