/*
 * Result of progressing a tutorial server sequence: ok, invalid or done.
 */
namespace BoardKings.Tutorial.Server
{
	public enum SequenceProgressResultType
	{
		Ok,
		Invalid,
		Done
	}
}
