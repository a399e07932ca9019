/*
 * Owns the side panel's content objects and animator: each content type maps to one GameObject,
 * and switching moves objects between a shown and a hidden container before an animator state
 * plays. ActiveContent records the shown type, and ContentWillChange fires with the old and new
 * types before every switch, hiding included.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.SidePanel
{
	public class SidePanelView : View
    {
		/// <summary>
		/// Hashes are computed once for the Animator.Play calls.
		/// </summary>
		private static readonly int StateTransitionForward = Animator.StringToHash( "Transition Forward" );
		private static readonly int StateTransitionBack = Animator.StringToHash( "Transition Back" );
		private static readonly int StateShow = Animator.StringToHash( "ShowSidePanel" );
		private static readonly int StateHide = Animator.StringToHash( "HideSidePanel" );
		
		[SerializeField]
		private GameObject _hiddenContentContainer;
		[SerializeField]
		private GameObject _shownContentContainer;
		[SerializeField]
		private Animator _animator;

        [SerializeField]
		private GameObject _mainMenuContent;

        [SerializeField]
		private GameObject _settingsContent;

		[SerializeField]
		private GameObject _inviteContent;

		[SerializeField]
		private GameObject _newsContent;

		[SerializeField]
		private GameObject _leaderboardContent;

		[SerializeField]
		private GameObject _manageFriendsContent;

		[SerializeField]
		private GameObject _backgroundObject;

		[SerializeField]
		private GameObject _modal;

		[SerializeField]
		private Image _avatarImage;

		private Dictionary<SidePanelContentType, GameObject> _contentMap;

		public readonly Signal BackPanelClicked = new Signal();
		public readonly Signal<SidePanelContentType, SidePanelContentType> ContentWillChange = new Signal<SidePanelContentType, SidePanelContentType>();

		public SidePanelContentType ActiveContent { get; private set; }

		/// <summary>
		/// Reads and writes the modal's active state directly; the mediator clears it before
		/// hiding.
		/// </summary>
		public bool ModalActive
		{
			get { return _modal.activeSelf; }
			set { _modal.SetActive( value ); }
		}
		/// <summary>
		/// None maps to null so attaching it does nothing; a type absent from the map makes the
		/// lookup throw KeyNotFoundException.
		/// </summary>
		protected override void Awake()
		{
			_backgroundObject.SetActive(true);
			_contentMap = new Dictionary<SidePanelContentType, GameObject>
			{
				{SidePanelContentType.MainMenu, _mainMenuContent },
				{SidePanelContentType.Settings, _settingsContent },
				{ SidePanelContentType.Invite, _inviteContent },
				{ SidePanelContentType.News, _newsContent },
				{ SidePanelContentType.Leaderboard, _leaderboardContent },
				{ SidePanelContentType.ManageFriends, _manageFriendsContent },
				{ SidePanelContentType.None, null }
			};
			ActiveContent = SidePanelContentType.None;
		}

		public void PlayShowAnimation(Sprite avatarFlatImage, SidePanelContentType initialContentType = SidePanelContentType.MainMenu)
		{
			_avatarImage.sprite = avatarFlatImage;
			_backgroundObject.SetActive(true);
			_modal.SetActive(true);
			SetActiveContentImmediate(initialContentType);
			_animator.Play(StateShow);
		}

		/// <summary>
		/// Dispatches before ActiveContent is cleared so listeners still see the content being
		/// hidden.
		/// </summary>
		public void PlayHideAnimation()
		{
			ContentWillChange.Dispatch(ActiveContent, SidePanelContentType.None);
			_modal.SetActive(false);
			_animator.Play(StateHide);
			ActiveContent = SidePanelContentType.None;
		}

		public void PlayContentTransitionForward(SidePanelContentType fromContent, SidePanelContentType toContent)
		{
			OnTransitionInternal(fromContent, toContent);
			_animator.Play(StateTransitionForward, 0);
		}

		public void PlayContentTransitionBackward(SidePanelContentType fromContent, SidePanelContentType toContent)
		{
			OnTransitionInternal(fromContent, toContent);
			_animator.Play(StateTransitionBack, 0);
		}

		public void OnBackPanelClick()
		{
			BackPanelClicked.Dispatch();
		}

		/// <summary>
		/// Everything is deactivated first; attaching then reactivates only the target in the shown
		/// container and the source in the hidden one.
		/// </summary>
		private void OnTransitionInternal(SidePanelContentType fromContent, SidePanelContentType toContent)
		{
			ContentWillChange.Dispatch(fromContent, toContent);
			HideAllContent();
			AttachContent(toContent, _shownContentContainer);
			AttachContent(fromContent, _hiddenContentContainer);
			ActiveContent = toContent;
		}

		/// <summary>
		/// Reparents without keeping world position, then centres the object in its container.
		/// </summary>
		private void AttachContent(SidePanelContentType content, GameObject container)
		{
			var contentGo = _contentMap[content];
			if (contentGo != null)
			{
				contentGo.SetActive(true);
				contentGo.transform.SetParent(container.transform, false);
				contentGo.transform.localPosition = Vector3.zero;
			}
		}

		/// <summary>
		/// Unlike a transition, the previous content is not kept in the hidden container.
		/// </summary>
		private void SetActiveContentImmediate(SidePanelContentType initialContentType)
		{
			ContentWillChange.Dispatch(ActiveContent, initialContentType);
			HideAllContent();
			AttachContent(initialContentType, _shownContentContainer);
			ActiveContent = initialContentType;
		}

		private void HideAllContent()
		{
			foreach (var contents in _contentMap.Values)
			{
				if (contents != null)
				{
					contents.SetActive(false);
				}
			}
		}
    }
}
