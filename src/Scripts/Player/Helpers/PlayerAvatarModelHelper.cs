/*
 * Returns the world-space offset from an avatar model's root to the node found under the Top_Pivot
 * name prefix.
 */
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Player.Helpers
{
	public static class PlayerAvatarModelHelper
	{
		private const string TOP_PIVOT_NODE_NAME = "Top_Pivot";

		public static Vector3 GetModelTopPivotOffset(Transform avatarModelTransform)
		{
			var topPivotTransform = GameObjectUtils.FindStartsWithNamedNode(avatarModelTransform.gameObject, TOP_PIVOT_NODE_NAME);

			return topPivotTransform.position - avatarModelTransform.position;
		}
	}
}
