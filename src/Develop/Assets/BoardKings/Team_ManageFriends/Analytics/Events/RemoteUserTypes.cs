/*
 * Remote user kinds for analytics: none or Facebook.
 */
namespace BoardKings.Analytics.Events
{
	public enum RemoteUserTypes
	{
		None,
		Facebook
	}
}
