/*
 * Holds a test-mode flag and an app key as a configurable settings object.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.Soomla
{
	public class SoomlaConfiguration : IConfigurable
	{
		public SoomlaConfiguration()
		{
		}

		public bool IsTestMode { get; set; }

		public string AppKey { get; set; }
	}
}
