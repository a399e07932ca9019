/*
 * Manager over several avatar panels, each addressed by its holder. It attaches and detaches
 * panels, updates positions for all panels or one at a time, and sets focus and visibility across
 * them. Unlike the controller's Attach, this Attach takes no camera.
 */
using System;
using BoardKings.GUI.UICanvas;
using BoardKings.Player.Profile;

namespace BoardKings.Player.AvatarInfoPanel
{
	public interface IAvatarInfoPanelManager
	{
		event Action<IAvatarInfoPanelHolder> AvatarPanelClicked;

		void Attach( IAvatarInfoPanelHolder holder, IMainUICanvas uiCanvas, BasePlayer player, IProfilePictureProvider profilePictureProvider );

		void Detach( IAvatarInfoPanelHolder holder );

		void DetachAll();

		/// <summary>
		/// Returns an Action that the caller can invoke later for this holder's panel position.
		/// </summary>
		Action GetPositionUpdateCallback( IAvatarInfoPanelHolder holder );

		void UpdateAllPositions();

		void FocusAvatarOfHodler( IAvatarInfoPanelHolder focusedHolder );

		void UnfocusAllAvatars();

		void SetVisibilityToAll( bool isVisible );

		bool IsFocusingOnSpecific { get; }

		bool IsFocusedAvatar( IAvatarInfoPanelHolder avatarHolder );
	}
}
