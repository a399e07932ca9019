/*
 * Implemented by UI parts that resize themselves from an ICanvasScreenManager's measurements.
 */
namespace Utils.GUI
{
	public interface IScreenUIAdjustable
	{
		void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager);
	}
}
