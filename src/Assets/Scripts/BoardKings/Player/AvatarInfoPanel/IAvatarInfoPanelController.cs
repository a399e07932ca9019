/*
 * Controller for one avatar info panel. Attach binds it to a holder, camera, UI canvas, player and
 * picture provider, and Detach unbinds it. Visibility, focus and position are set separately, and
 * the Clicked event passes the holder.
 */
using System;
using BoardKings.GUI.UICanvas;
using BoardKings.Player;
using BoardKings.Player.Profile;
using UnityEngine;

namespace BoardKings.Player.AvatarInfoPanel
{
	public interface IAvatarInfoPanelController
	{
		event Action<IAvatarInfoPanelHolder> Clicked;

		bool IsVisible { get; }

		bool IsFocused { get; }

		void SetVisible( bool value );

		void SetFocused( bool value );

		void Attach( IAvatarInfoPanelHolder holder, Camera viewPortCamera, IMainUICanvas uiCanvas, BasePlayer player, IProfilePictureProvider profilePictureProvider );

		void Detach();

		void UpdatePosition();
	}
}
