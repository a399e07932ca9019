/*
 * A displayer that can also switch its auto-show state on or off.
 */
using BoardKings.Game.DisplayManager;

namespace BoardKings.GUI.TrainPanel
{
	public interface ITrainPanelDisplayer : IDisplayer
	{
		void ChangeAutoShowState(bool autoShow);
	}
}
