/*
 * Plain snapshot of volumes, mute flags, local notifications and welcome-popup flag, saved and
 * applied by GameSettingsModel.
 */
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.GameSettings
{
	public class GameSettingsData
	{
		public float	SFXVolume { get; set; }

		public float	MusicVolume { get; set; }

		public bool		IsSFXMuted { get; set; }

		public bool		IsMusicMuted { get; set; }

		public bool		GeneralNotificationsEnabled { get; set; }

		public bool IsSeenWelcomePopup { get; set; }
	}
}
