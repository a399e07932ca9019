/*
 * Configurable tweet text and URL, plus a flag that MarkAsOverwritten sets and WasOverwritten
 * reports.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.Twitter
{
	public class TwitterConfiguration : IConfigurable
	{
		private bool _wasOvewritten;

		public string TweetText { get; set; }
		public string TweetURL { get; set; }

		public bool WasOverwritten()
		{
			return _wasOvewritten;
		}

		public void MarkAsOverwritten()
		{
			_wasOvewritten = true;
		}
	}
}
