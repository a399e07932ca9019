/*
 * Read-only float measurements of the screen and canvas that IScreenUIAdjustable parts read.
 */
namespace Utils.GUI
{
	public interface ICanvasScreenManager
	{
		float DependancyWidth { get; }
		float TopPadding { get; }
		float CanvasScale { get; }
		float GoldenAspectRatio { get; }
		float RelativeAspectRatio { get; }
	}
}
