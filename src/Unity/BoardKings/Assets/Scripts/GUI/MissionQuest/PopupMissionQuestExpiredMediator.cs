/*
 * Expiration popup for a mission. On register it loads the platformer bundle of the current
 * mission and shows its expiration content. It uses the massive-trail variant when a massive trail
 * is active and the bundle provides one. Closing acknowledges the mission through the service
 * before the base close runs.
 */
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Service;
using BoardKings.Platformer;
using UnityEngine;

namespace BoardKings.GUI.MissionQuest
{
	public class PopupMissionQuestExpiredMediator : DynamicExpirationPopupMediator<PopupMissionQuestExpiredView>
	{
		[Inject]
		public IMissionQuestService MissionQuestService { get; private set; }

		[Inject]
		public IPlatformersService PlatformersService { get; private set; }

		[Inject]
		public IMissionStateModel MissionStateModel { get; private set; }

		[Inject]
		public IPlatformerProvider PlatformerProvider { get; private set; }

		public override void OnRegister()
		{
			base.OnRegister();
			PlatformerProvider.GetAsset(MissionStateModel.Configuration.PlatformerId)
				.Then(bundle =>
				{
					// Falls back to the regular content when the bundle has no massive-trail
					// content.
					var isMassiveTrail = PlatformersService.IsMassiveTrailActive && bundle.MassiveTrailExpirationPopupDynamicContent != null;
					var dynamicContent = isMassiveTrail ? bundle.MassiveTrailExpirationPopupDynamicContent : bundle.ExpirationPopupDynamicContent;
					MediatedView.SetUpDynamicContent(dynamicContent);
				});
		}

		public override void OnClose()
		{
			// Acknowledged before base.OnClose runs.
			MissionQuestService.AcknowledgeMissionPromise();
			base.OnClose();
		}
	}
}
