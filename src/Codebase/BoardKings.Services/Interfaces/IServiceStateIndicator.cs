/*
 * Receives whether a service is on so that the implementer can show it.
 */
namespace BoardKings.GUI.Services
{
	public interface IServiceStateIndicator
	{
		void SetServiceState(bool isServiceOn);
	}
}
