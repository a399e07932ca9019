/*
 * Connects the side panel view to app-wide signals; OnRegister adds one listener per signal and
 * OnRemove must remove the same set. Requests for settings, invite, news or leaderboard slide
 * forward from the main menu when it is showing, or otherwise open the panel straight on that
 * content. Two back handlers are kept with BackManager: the view key hides the whole panel and the
 * mediator key steps back to the main menu. Hide clears both, while a back step clears only the
 * second.
 */
using BoardKings.Audio.SFX;
using BoardKings.Avatars;
using BoardKings.Back;
using BoardKings.GUI.Invite.Signals;
using BoardKings.GUI.Leaderboard.Communication.Signals;
using BoardKings.GUI.MainButton;
using BoardKings.GUI.MainButton.Signals;
using BoardKings.GUI.MainMenu.Signals;
using BoardKings.GUI.News.Signals;
using BoardKings.GUI.Settings.Signals;
using BoardKings.GUI.Signals;
using BoardKings.GUI.SidePanel.Signals;
using BoardKings.Player;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.SidePanel
{
	public class SidePanelMediator : Mediator
    {
		[Inject]
		public ISFXManager SFXManager { get; set; }

		[Inject]
		public SidePanelView MediatedSidePanelView { get; set; }

		[Inject]
		public ShowSettingsSignal ShowSettingsSignal { get; set; }

		[Inject]
		public ShowInvitePanelSignal ShowInvitePanelSignal { get; set; }

	    [Inject]
	    public ShowNewsPanelSignal ShowNewsPanelSignal { get; set; }

		[Inject]
		public BackPanelViewClickSignal BackPanelViewClickSignal { get; set; }

		[Inject]
		public MainMenuIconClickedSignal MainMenuIconClickedSignal { get; set; }

		[Inject]
		public SidePanelWillAppearSignal SidePanelWillAppearSignal { get; set; }

		[Inject]
		public SidePanelWillDisappearSignal SidePanelWillDisappearSignal { get; set; }

		[Inject]
		public CreditsClickedSignal CreditsClickedSignal { get; set; }

		[Inject]
		public ShowLeaderboardPanelSignal ShowLeaderboardPanelSignal { get; set; }

		[Inject]
		public IAvatarsResourceProvider AvatarsResourceProvider { get; set; }

		[Inject]
		public IPlayerModel PlayerModel { get; set; }

		[Inject]
		public IBackManager BackManager { get; private set; }

		[Inject]
		public MainMenuButtonClickedSignal MainButtonClickedSignal { get; set; }

		[Inject]
		public SidePanelContentWillChangeSignal SidePanelContentWillChangeSignal { get; set; }

		[Inject]
		public FriendConnector.Signals.ShowFriendsManagementSignal ShowFriendsManagementSignal { get; set; }

		public override void OnRegister()
		{
			ShowSettingsSignal.AddListener(OnShowSettings);
			ShowInvitePanelSignal.AddListener(OnShowInvite);
		    ShowNewsPanelSignal.AddListener(OnShowNews);
			MainButtonClickedSignal.AddListener( OnMainButtonClick );
			ShowLeaderboardPanelSignal.AddListener( OnShowLeaderboard );
			ShowFriendsManagementSignal.AddListener(OnShowManageFriends);
			BackPanelViewClickSignal.AddListener(OnBackPanelClicked);
			MainMenuIconClickedSignal.AddListener(OnMainMenuIconClicked);
			MediatedSidePanelView.BackPanelClicked.AddListener(Hide);
			// Re-dispatches the view's content changes as the app-wide signal with the same old
			// and new types.
			MediatedSidePanelView.ContentWillChange.AddListener(SidePanelContentWillChangeSignal.Dispatch);
			CreditsClickedSignal.AddListener( Hide );
		}

		public override void OnRemove()
		{
			ShowSettingsSignal.RemoveListener(OnShowSettings);
			ShowInvitePanelSignal.RemoveListener(OnShowInvite);
		    ShowNewsPanelSignal.RemoveListener(OnShowNews);
			MainButtonClickedSignal.RemoveListener( OnMainButtonClick );
			ShowLeaderboardPanelSignal.RemoveListener( OnShowLeaderboard );
			ShowFriendsManagementSignal.RemoveListener(OnShowManageFriends);
			BackPanelViewClickSignal.RemoveListener(OnBackPanelClicked);
			MainMenuIconClickedSignal.RemoveListener(OnMainMenuIconClicked);
			MediatedSidePanelView.BackPanelClicked.RemoveListener(Hide);
			MediatedSidePanelView.ContentWillChange.RemoveListener(SidePanelContentWillChangeSignal.Dispatch);
			CreditsClickedSignal.RemoveListener( Hide );
		}

		/// <summary>
		/// The mediator's back handler is registered even when the panel opened straight on this
		/// content, so back then also steps to the main menu.
		/// </summary>
		private void OnShowSettings()
		{
			OnShowOrTransition(SidePanelContentType.Settings);
			BackManager.RegisterBack(this, OnBackAction, true);
		}

		private void OnShowInvite(Analytics.FacebookInviteSourceType source)
		{
			OnShowOrTransition(SidePanelContentType.Invite);
			BackManager.RegisterBack(this, OnBackAction, true);
		}
		
		private void OnShowNews()
		{
			OnShowOrTransition(SidePanelContentType.News);
			BackManager.RegisterBack(this, OnBackAction, true);
		}

		private void OnShowLeaderboard()
		{
			OnShowOrTransition( SidePanelContentType.Leaderboard );
			BackManager.RegisterBack(this, OnBackAction, true);
		}

		// the friends' management opens as the side panel's root content (the menu button has no back-to-back transition)
		private void OnShowManageFriends(Analytics.Events.ManageFriendsTriggeredBy triggeredBy)
		{
			Hide();
			Show(SidePanelContentType.ManageFriends);
		}

		/// <summary>
		/// Back presses take the same path as the main button's Back state.
		/// </summary>
		private void OnBackAction()
		{
			OnMainButtonClick( MainMenuButtonStateType.Back );
		}

		/// <summary>
		/// Only a panel showing the main menu animates forward; when hidden or on other content,
		/// Show resets straight to the requested content.
		/// </summary>
		private void OnShowOrTransition(SidePanelContentType sidePanelContentType)
		{
			if (MediatedSidePanelView.ActiveContent == SidePanelContentType.MainMenu)
			{
				MediatedSidePanelView.PlayContentTransitionForward(SidePanelContentType.MainMenu, sidePanelContentType);
				return;
			}
			Show(sidePanelContentType);
		}

		private void OnBackPanelClicked(Vector2 clickPosition)
		{
			Hide();
		}

		/// <summary>
		/// Clearing the modal first covers an already hidden panel, where Hide does nothing.
		/// </summary>
		private void OnMainMenuIconClicked(bool isSidePanelContent)
		{
			if (!isSidePanelContent)
			{
				MediatedSidePanelView.ModalActive = false;
				Hide();
			}
		}

		/// <summary>
		/// With no active content nothing happens, so the disappear signal and hide animation never
		/// repeat.
		/// </summary>
		private void Hide()
		{
			if (MediatedSidePanelView.ActiveContent != SidePanelContentType.None)
			{
				MediatedSidePanelView.PlayHideAnimation();
				SidePanelWillDisappearSignal.Dispatch();
				BackManager.UnregisterBack(MediatedSidePanelView);
				BackManager.UnregisterBack(this);
			}
		}

		/// <summary>
		/// The view key gets Hide as its back handler.
		/// </summary>
		private void Show(SidePanelContentType initialContentType = SidePanelContentType.MainMenu)
		{
			SFXManager.Play( "MenuOpen" );
			MediatedSidePanelView.ModalActive = true;
			var avatarFlatImage = AvatarsResourceProvider.GetAvatarSprite(PlayerModel.AvatarId);
			MediatedSidePanelView.PlayShowAnimation(avatarFlatImage, initialContentType);
			SidePanelWillAppearSignal.Dispatch();
			BackManager.RegisterBack(MediatedSidePanelView, Hide, true);
		}

		/// <summary>
		/// Back animates from the current content to the main menu and drops only the mediator's
		/// handler, keeping the view's Hide handler. MainMenu shows the panel again even if it is
		/// open; LiveNews only closes an open panel.
		/// </summary>
		private void OnMainButtonClick(MainMenuButtonStateType mainButtonState)
		{
			switch (mainButtonState)
			{
			case MainMenuButtonStateType.Back:
				SFXManager.Play( "GeneralClick" );
				MediatedSidePanelView.PlayContentTransitionBackward(MediatedSidePanelView.ActiveContent, SidePanelContentType.MainMenu);
				BackManager.UnregisterBack(this);
				break;
			case MainMenuButtonStateType.Close:
                SFXManager.Play("GeneralClick");
				Hide();
				break;
			case MainMenuButtonStateType.MainMenu:
				Show(SidePanelContentType.MainMenu);
				break;
			case MainMenuButtonStateType.LiveNews:
				var isVisible = (MediatedSidePanelView.ActiveContent != SidePanelContentType.None);
				if (isVisible)
				{
					Hide();
				}
				break;
			}
		}
    }
}
