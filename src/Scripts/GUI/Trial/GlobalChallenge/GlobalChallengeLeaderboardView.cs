/*
 * Hosts the global challenge leaderboard popup: styling from a tournament bundle, a separate info
 * row for the current player, and adjustments for screen padding. As an IUIPanel, Open and Close
 * only dispatch OpenRequestedSignal and CloseRequestedSignal, so showing, hiding and analytics are
 * left to whichever mediator listens. Initialize records the content height that
 * AdjustUIToScreenSize later scales from, so Initialize needs to run first.
 */
using Utils.GUI;
using BoardKings.GUI.Trial.Tournament;
using BoardKings.Player.Profile;
using BoardKings.Scriptables;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using strange.extensions.signal.impl;
using BoardKings.Challenge;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Trial.GlobalChallenge
{
	public class GlobalChallengeLeaderboardView : BaseTrialLeaderboardView, IUIPanel, IScreenUIAdjustable
	{
		[SerializeField] private TournamentLeaderboardItem _infoPlayerItem;
		[SerializeField] private RectTransform _playerInfoHolder;

		[Header("Visual Settings")]
		[SerializeField] private RectTransform _backgroundRectTransform;
		[SerializeField] private RectTransform _contentRectTransform;
		[SerializeField] protected Button _closeButton;
		[SerializeField] protected Image _closeButtonBaseImage;
		[SerializeField] protected Image _closeButtonShineImage;
		[SerializeField] protected Image _closeButtonXIconImage;
		[SerializeField] protected Image _popupBackgroundImage;
		[SerializeField] protected Image _titleImage;

		private float _originalContentHeight;
		private bool _playerInfoInitialized;

		public readonly Signal OpenRequestedSignal = new Signal();
		public readonly Signal CloseRequestedSignal = new Signal();

		public override void Initialize(ScriptableTournamentBundle visualConfiguration)
		{
			base.Initialize(visualConfiguration);

			SetCloseButtonColors(visualConfiguration);
			SetUpPopup(visualConfiguration);
			SetInfoPlayerVisibility(false);
			// This is captured after base initialization. AdjustUIToScreenSize always scales from
			// this stored value, so repeated adjustments don't shrink the content further; before
			// Initialize it is 0.
			_originalContentHeight = _contentRectTransform.sizeDelta.y;
		}

		public void SetInfoPlayer(TournamentLeaderboardItemData playerData, IProfilePictureProvider profilePictureProvider, IChallengeService challengeService)
		{
			if (_infoPlayerItem == null)
			{
				return;
			}

			// A null entry hides the info row rather than clearing its contents.
			if (playerData != null)
			{
				_infoPlayerItem.gameObject.SafeSetActive(true);
				_infoPlayerItem.SetData(playerData, profilePictureProvider, challengeService, challengeService.TrialVisualConfiguration);
				_infoPlayerItem.ShowRank(false);
				//Forcing recalculation of layout as it takes a frame
				if (!_playerInfoInitialized)
				{
					LayoutRebuilder.MarkLayoutForRebuild(_playerInfoHolder);
					_playerInfoInitialized = true;
				}
			}
			else
			{
				_infoPlayerItem.gameObject.SafeSetActive(false);
			}
		}

		public void SetInfoPlayerVisibility(bool doShow)
		{
			if (_infoPlayerItem != null)
			{
				_infoPlayerItem.gameObject.SafeSetActive(doShow);
			}
		}

		public void SetCloseButtonInteractive(bool isInteractive)
		{
			_closeButton.interactable = isInteractive;
		}

		public void OnCloseButtonPressed()
		{
			// Routes the button through Close so it takes the same signal path as a close coming
			// from the panel system.
			Close(null);
		}

		#region IUIPanel Methods

		public void Initialize(object context)
		{
		}

		public void Open(object context)
		{
			OpenRequestedSignal.Dispatch();
		}

		public void Close(object context)
		{
			CloseRequestedSignal.Dispatch();
		}

		#endregion

		public override void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
		{
			base.AdjustUIToScreenSize(canvasScreenManager);
			RectTransform thisRectTransform = transform as RectTransform;
			// Sets the root's top offset to TopPadding and the background's top offset to minus
			// TopPadding.
			thisRectTransform.offsetMax = new Vector2(thisRectTransform.offsetMax.x, canvasScreenManager.TopPadding);
			_backgroundRectTransform.offsetMax = new Vector2(_backgroundRectTransform.offsetMax.x, -canvasScreenManager.TopPadding);

			// Example: GoldenAspectRatio 1.25 and TopPadding 40 give a scale of 0.8 and a content
			// height of the original minus 64 (40 × 2 × 0.8). The cast above requires this
			// transform to be a RectTransform.
			float scaleMultiplier = 1.0f / canvasScreenManager.GoldenAspectRatio;
			_contentRectTransform.transform.localScale = new Vector3(scaleMultiplier, scaleMultiplier, scaleMultiplier);
			float scaledSize = _originalContentHeight - (canvasScreenManager.TopPadding * 2.0f * scaleMultiplier);
			_contentRectTransform.sizeDelta = new Vector2(_contentRectTransform.sizeDelta.x, scaledSize);
		}

		private void SetCloseButtonColors(BoardKings.Scriptables.ScriptableTournamentBundle visualConfiguration)
		{
			_closeButtonBaseImage.color = visualConfiguration.CloseButtonConfiguration.BaseColor;
			_closeButtonShineImage.color = visualConfiguration.CloseButtonConfiguration.ShineColor;
			_closeButtonXIconImage.color = visualConfiguration.CloseButtonConfiguration.XColor;
		}

		private void SetUpPopup(BoardKings.Scriptables.ScriptableTournamentBundle visualConfiguration)
		{
			_popupBackgroundImage.color = visualConfiguration.UIBackgroundColor;
			_titleImage.sprite = visualConfiguration.TitleSprite;
		}
	}
}
