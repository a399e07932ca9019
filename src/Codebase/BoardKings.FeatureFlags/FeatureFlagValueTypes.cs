/*
 * Serializable states for the Facebook user friends permission, with Critical at 0.
 */
using System;

namespace BoardKings.Game.FeatureFlags
{
	[Serializable]
	public enum FacebookUserFriendsPermissionState
	{
		Critical,
		Optional,
		None
	}
}
