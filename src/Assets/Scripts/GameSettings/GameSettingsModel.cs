/*
 * Exposes game settings as a view over live services rather than a stored copy. A snapshot is
 * built from the audio channels, push service and welcome popup manager, and applying a snapshot
 * writes back to them. LoadAndApply restores a saved snapshot if one exists, and SaveAndApply
 * applies a snapshot and persists it. Visitor notifications map straight to the remote push flag,
 * with ServerVisitorNotificationsEnabled holding the value the server last accepted.
 */
using BoardKings.Audio.Music;
using BoardKings.Audio.SFX;
using MideRel.PushNotifications.Interfaces;
using MideRel.SaveManger;

namespace BoardKings.GameSettings
{
	public class GameSettingsModel : IGameSettingsModel
	{
		/// <summary>
		/// Save key shared by load and save, so both read and write the same slot.
		/// </summary>
		private const string	SAVED_SETTINGS_PERSISTENCE_KEY = "GameSettingsModel.SavedSettings";

		[Inject]
		public IPushNotificationsService		PushNotificationsService { get; private set; }

		[Inject]
		public ISFXManager						SFXManager { get; set; }

		[Inject]
		public IMusicManager					MusicManager { get; set; }

		[Inject]
		public IWelcomePopupManager ShowWelcomeManager { get; set; }

		/// <summary>
		/// Each read builds a new object from current state, so editing the returned object changes
		/// nothing until it goes through SaveAndApply.
		/// </summary>
		public GameSettingsData					ActiveSettings
		{
			get				{ return BuildFromActive(); }
			private set		{ ApplySettings(value); }
		}

		/// <summary>
		/// Plain stored value, compared with VisitorNotificationsEnabled to decide whether a server
		/// update is needed.
		/// </summary>
		public bool								ServerVisitorNotificationsEnabled { get; set; }

		public bool								VisitorNotificationsEnabled
		{
			get				{ return PushNotificationsService.IsRemoteEnabled; }
			set
			{
				PushNotificationsService.IsRemoteEnabled = value;
			}
		}

		public void LoadAndApply()
		{
			GameSettingsData	data;

			data = LoadFromDisk();

			if (data != null)
			{
				ActiveSettings = data;
			}

			// Runs even without saved data, writing the current live values back to the services.
			ApplySettings(ActiveSettings);
		}

		public void SaveAndApply(GameSettingsData data)
		{
			ActiveSettings = data;

			ApplySettings(data);
			SaveToDisk(data);
		}

		private GameSettingsData BuildFromActive()
		{
			GameSettingsData	data;

			data = new GameSettingsData();
			data.SFXVolume = SFXManager.Channel.RelativeVolume;
			data.MusicVolume = MusicManager.Channel.RelativeVolume;
			data.IsSFXMuted = SFXManager.Channel.IsMuted;
			data.IsMusicMuted = MusicManager.Channel.IsMuted;
			data.GeneralNotificationsEnabled = PushNotificationsService.IsLocalEnabled;
			data.IsSeenWelcomePopup = ShowWelcomeManager.IsSeenWelcomePopup;

			return data;
		}

		private void ApplySettings(GameSettingsData data)
		{
			SFXManager.Channel.RelativeVolume = data.SFXVolume;
			MusicManager.Channel.RelativeVolume = data.MusicVolume;
			SFXManager.Channel.IsMuted = data.IsSFXMuted;
			MusicManager.Channel.IsMuted = data.IsMusicMuted;
			PushNotificationsService.IsLocalEnabled = data.GeneralNotificationsEnabled;
			ShowWelcomeManager.IsSeenWelcomePopup = data.IsSeenWelcomePopup;
		}

		/// <summary>
		/// LoadAndApply treats a null result as nothing saved under the key.
		/// </summary>
		private GameSettingsData LoadFromDisk()
		{
			return JellySaveManager.Load<GameSettingsData>(SAVED_SETTINGS_PERSISTENCE_KEY);
		}

		private void SaveToDisk(GameSettingsData data)
		{
			JellySaveManager.SaveObject(SAVED_SETTINGS_PERSISTENCE_KEY, data);
		}
	}
}
