/*
 * Expiration popup view that only defers to the base dynamic-content setup.
 */
using UnityEngine;

namespace BoardKings.GUI.MissionQuest
{
	public class PopupMissionQuestExpiredView : DynamicExpirationPopupView
	{
		public override void SetUpDynamicContent(RectTransform dynamicContent)
		{
			base.SetUpDynamicContent(dynamicContent);
		}
	}
}
