/*
 * Strange IoC command that sends the local visitor-notification flag to the server, but only when
 * it differs from the last value the server accepted. Execute returns at once if the two flags
 * already match. On success the server copy is brought in line and the new value is sent as an
 * analytics people property. On failure the local flag is rolled back to the server value, so the
 * two agree again either way.
 */
using System;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.GameSettings.Communications;
using BoardKings.Game.Communication;
using MideRel.Logs;
using RSG;
using strange.extensions.command.impl;
using UnityEngine;

namespace BoardKings.GameSettings.Commands
{
	public class UpdateServerSettingsCommand : Command
	{
		[Inject]
		public IBKAnalyticsManager			BKAnalyticsManager { get; private set; }

		[Inject]
		public IGameSettingsModel			GameSettingsModel { get; private set; }

		[Inject]
		public IGameServerMediatorService	GameServerMediatorService { get; private set; }

		public override void Execute()
		{
			if (GameSettingsModel.VisitorNotificationsEnabled == GameSettingsModel.ServerVisitorNotificationsEnabled)
			{
				return;
			}

			// Retain keeps the command alive while the request is pending, and Finally(Release)
			// frees it after success or failure.
			Retain();

			GameServerMediatorService
				.RequestUpdateSettings(GameSettingsModel.VisitorNotificationsEnabled)
				.Then(OnUpdateSettingsSuccessful)
				.Fail(OnUpdateSettingsFailed)
				.Finally(Release);
		}

		private void OnUpdateSettingsSuccessful(ServerResponseUpdateSettings response)
		{
			GameSettingsModel.ServerVisitorNotificationsEnabled = GameSettingsModel.VisitorNotificationsEnabled;

			ReportAnalytics();
		}

		private void OnUpdateSettingsFailed(Exception exception)
		{
			// Undoes the local change by writing the server value back into the push service.
			GameSettingsModel.VisitorNotificationsEnabled = GameSettingsModel.ServerVisitorNotificationsEnabled;
		}

		private void ReportAnalytics()
		{
			BKAnalyticsComplexPeopleUpdateEvent	analyticsEvent;

			analyticsEvent = new BKAnalyticsComplexPeopleUpdateEvent();
			analyticsEvent.RegisterPersonData(PersonProperty.NotificationsVisitorsEnabled, GameSettingsModel.VisitorNotificationsEnabled, MixPanelPeopleActionType.set);
			BKAnalyticsManager.SendPeopleUpdate(analyticsEvent);
		}
	}
}
