/*
 * Loads and saves SmartResourceData, with a separate set step.
 */
namespace BoardKings.Services
{
	public interface ISmartResourcePreloader
	{
		SmartResourceData LoadSmartData();

		void SetSmartData();

		void SaveSmartData();
	}
}
