/*
 * Drives the tournament leaderboard panel. Initialize applies colors, sprites and texts from a
 * ScriptableTournamentBundle. SetLeaderboard fills the base list and, depending on whether the
 * player is eligible, shows either the list or a help panel. Two animator bools switch between the
 * leaderboard page and the info page. IsInfoShowing is set true only by HelpButtonClick and
 * cleared by ShowLeaderboard, so it tracks the page the buttons last opened. SetInfo may replace
 * the first description text that Initialize set.
 */
using BoardKings.PlayerTrial;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Scriptables;
using BoardKings.Tournament.Data;
using BoardKings.Utils;
using MideRel.Extensions;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Trial.Tournament {
	public class TournamentLeaderboardView : BaseTrialLeaderboardView {
//* Variables */
		private static readonly int AnimatorLeaderboardOpenedParam = Animator.StringToHash("LeaderboardOpened");
		private static readonly int AnimatorInfoOpenedParam = Animator.StringToHash("InfoOpened");
		
        [SerializeField]
		private Text _yourBalanceText;
		[SerializeField]
		private Text _scoreText;
		[SerializeField]
		private Image _ballanceIconImage;
		[SerializeField]
		private Animator _animator;
		[SerializeField]
		private GameObject _help;
		[SerializeField]
		private Text _tournamnetName;
		[SerializeField]
		private GameObject _topContainer;
		[SerializeField]
		private Image _notInLeaderBoardHelpImage;
		[SerializeField]
		private Text _notInLeaderboardHelpText;
		[SerializeField]
		private Text _descriptionText1;
		[SerializeField]
		private Image _descriptionCollectibleImage;
		
//* Properties */
		public bool IsInfoShowing { get; private set; }
		
//* Events */
		public event System.Action OnAnyButtonClicked;
		public event System.Action OnInfoShown;

// ** Initialization **//
		public override void Initialize(ScriptableTournamentBundle visualConfiguration) {
			base.Initialize(visualConfiguration);
			
            _descriptionText1.color = visualConfiguration.TopDescriptionTextColor;
            _descriptionCollectibleImage.sprite = visualConfiguration.CollectibleSprite;
			// This is a default: SetInfo overwrites it when the trial's description data carries a
			// non-null TournamentDescription1.
			_descriptionText1.text = visualConfiguration.TopDescriptionText1;
			
			_notInLeaderBoardHelpImage.sprite = visualConfiguration.NotInLeaderboardHelpSprite;
			_notInLeaderBoardHelpImage.color = visualConfiguration.NotInLeaderboardHelpColor;
			_notInLeaderboardHelpText.text = visualConfiguration.NotInLeaderboardHelpText;
			_notInLeaderboardHelpText.color = visualConfiguration.NotInLeaderboardHelpColor;
			
			_yourBalanceText.color = visualConfiguration.BalanceTextColor;
			_scoreText.color = visualConfiguration.BalanceTextColor;
			// The balance icon reuses the bundle's collectible sprite, so it matches the
			// description image.
			_ballanceIconImage.sprite = visualConfiguration.CollectibleSprite;
			_tournamnetName.color = visualConfiguration.CurrentTournamentNameTextColor;
		}

		public override void SetLeaderboard(List<TournamentLeaderboardItemData> itemsData, IProfilePictureProvider profilePictureProvider, IPlayerTrialService trialService, IPlayerTrialData trialData) {
			base.SetLeaderboard(itemsData, profilePictureProvider, trialService, trialData);
			
			// An ineligible player gets a disabled list component with the help object shown
			// instead; an eligible player gets the reverse.
			_leaderboardList.enabled = trialData.IsPlayerEligibleForTrial;
			
			_help.SetActive(!trialData.IsPlayerEligibleForTrial);
			
			_tournamnetName.text = trialService.TrialName.ToUpperInvariant();
			
			// OnDisable hides this container again, so it is visible only after a leaderboard was
			// set while the view is enabled.
			GameObjectUtils.SafeSetActive(_topContainer, true);
		}
		
		public void SetPlayerScore(long playerScore) {
			_scoreText.text = playerScore.GetCommaCurrency();
		}

//* Button click handlers */
		public void HelpButtonClick() {
			// Set before the event fires, so OnAnyButtonClicked listeners already see the info
			// page as showing.
			IsInfoShowing = true;
			OnAnyButtonClicked.SafeInvoke();
			ShowInfo();
		}

		public void GotItButtonClick() {
			OnAnyButtonClicked.SafeInvoke();
			ShowLeaderboard();
		}

//* Animations */
		public override void ShowLeaderboard() {
			IsInfoShowing = false;
			_animator.SetBool(AnimatorLeaderboardOpenedParam, true);
			_animator.SetBool(AnimatorInfoOpenedParam, false);
			base.ShowLeaderboard();
		}

		public void ShowInfo() {
			_animator.SetBool(AnimatorLeaderboardOpenedParam, false);
			_animator.SetBool(AnimatorInfoOpenedParam, true);
			
			// Clears any loading indicator before OnInfoShown listeners are notified.
			SetLoadingIndicator(false);
			OnInfoShown.SafeInvoke();
		}

		public override void SetInfo(IPlayerTrialData trialData) {
			base.SetInfo(trialData);
			
			// For description data of another type, or null, the method ends after the base call.
			var objectiveTrialData = trialData.TrialDescriptionData as TournamentDescriptionData;
			if (objectiveTrialData == null) {
				return;
			}
			
			// A null description keeps the text applied in Initialize.
			if (objectiveTrialData.TournamentDescription1 != null) {
				_descriptionText1.text = objectiveTrialData.TournamentDescription1;
			}
		}

		protected override void OnDisable() {
			GameObjectUtils.SafeSetActive(_topContainer, false);
			base.OnDisable();
		}
	}
}
