/*
 * Request settings; Default is one shared, mutable instance with PreventCachedReponses on, while
 * new instances start with it false.
 */
namespace MideRel.ServerComms.MetaData
{
	public class CommunicatorSettings
	{
		static readonly CommunicatorSettings DefaultSettings = new CommunicatorSettings {
			PreventCachedReponses = true
		};

		public static CommunicatorSettings Default
		{
			get { return DefaultSettings; }
		}

		public bool PreventCachedReponses { get; set; }
	}
}
