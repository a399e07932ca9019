using BoardKings.Game.DisplayManager;

namespace BoardKings.Quests
{
	public interface IQuestPanelDisplayer : IDisplayer
	{
		bool AutoHoverQuests { get; set; }

		bool BigQuests { get; set; }

		void Show();

		void Hide();
	}
}
