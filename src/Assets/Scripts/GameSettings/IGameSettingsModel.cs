/*
 * Holds the active game settings and the visitor notification switches; LoadAndApply and
 * SaveAndApply read or store settings and apply them.
 */
namespace BoardKings.GameSettings
{
	public interface IGameSettingsModel
	{
		GameSettingsData ActiveSettings { get; }

		bool ServerVisitorNotificationsEnabled { get; set; }

		bool VisitorNotificationsEnabled { get; set; }

		void LoadAndApply();

		void SaveAndApply(GameSettingsData data);
	}
}
