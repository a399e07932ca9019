/*
 * Object an avatar panel attaches to. It supplies a pivot origin, a radius and an anchor, accepts
 * a new anchor, and raises events for anchor updates, hiding and showing.
 */
using System;
using UnityEngine;

namespace BoardKings.Player.AvatarInfoPanel
{
	public interface IAvatarInfoPanelHolder
	{
		event Action AvatarPanelAnchorUpdated;

		event Action AvatarPanelHidden;

		event Action AvatarPanelShown;

		float AvatarPanelPivotDistanceRadius { get; }

		Vector3 AvatarPanelPivotOrigin { get; }

		AvatarPanelAnchorType AvatarPanelAnchor { get; }

		void SetAvatarPanelPivot( AvatarPanelAnchorType anchor );
	}
}
