/*
 * Shows the tournament prize collect popup and its full results leaderboard through a proxy,
 * instantiated from a prefab on the first GetProxy call. The view itself only raises signals for
 * enable, disable and the leaderboard buttons. Its mediator reacts to those signals and calls back
 * SetUpView, SetLederboard, ClearLeaderboard and SetLeaderboardOnCurrentPlayer. Each method that
 * uses the proxy returns early while there is none. Two animator triggers switch between the prize
 * page and the leaderboard page. TournamentPrizeViewProxy fills the popup widgets from
 * TournamentPrizeCollectViewData.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Scriptables;
using BoardKings.Tournament;
using BoardKings.Utils;
using MideRel.Extensions;
using System.Collections.Generic;
using BoardKings.PlayerTrial.Data;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament {
	public class TournamentPrizeCollectView : BaseTrialPrizeCollectView {
//* Variables */
		private static readonly int AnimatorLeaderboardOpenedParam = Animator.StringToHash("Leaderboard");
		private static readonly int AnimatorPrizeOpenedParam = Animator.StringToHash("Prize");
		
		[SerializeField]
		private TournamentPrizeViewProxy _proxyPrefab;
		
		[Header("Leaderboard Data")]
		[SerializeField]
		private float _itemHeight;
		[SerializeField]
		private GameObject _leaderboardItemPrefab;
		
		/// <summary>
		/// Null until GetProxy creates it, then reused.
		/// </summary>
		private TournamentPrizeViewProxy _proxy;
        private int _leaderboardListCount;
        /// <summary>
        /// Stored by SetLederboard for SetLeaderboardOnCurrentPlayer, which therefore must run
        /// after it.
        /// </summary>
        private int _currentPlayerIndex;
        
		public readonly Signal OnViewEnabledSignal = new Signal();
		public readonly Signal OnViewDisabledSignal = new Signal();
		public readonly Signal ShowLeaderboardButtonClickedSignal = new Signal();
		public readonly Signal CloseLeaderboardButtonClickedSignal = new Signal();

//* Properties */
		public bool IsShowingLeaderboard { get; private set; }

//* Start / Destroy */
		public void SetUpView(TournamentPrizeCollectViewData viewData, IProfilePictureProvider profilePictureProvider) {
			// Nothing is drawn without a player, for example when the leaderboard came back empty.
			if ((_proxy == null) || (viewData == null) || (viewData.Player == null)) {
				return;
			}

			_proxy.SetUpView(viewData, profilePictureProvider);
		}

//* Button click handling */
		public void OnShowLeaderboardButtonClicked() {
			// Set before the dispatch, so the mediator's back handler already sees the leaderboard
			// as open.
			IsShowingLeaderboard = true;
			ShowLeaderboardButtonClickedSignal.Dispatch();
		}

		public void OnCloseLeaderboardButtonClicked() {
			IsShowingLeaderboard = false;
			CloseLeaderboardButtonClickedSignal.Dispatch();
		}

//* Lifecycle */
		protected override void OnEnable() {
			// The mediator answers this signal by registering back handling and loading the popup
			// data.
			OnViewEnabledSignal.Dispatch();
		}
		
		protected override void OnDisable() {
			// The proxy is hidden before the disabled signal lets the mediator unregister back
			// handling.
			if (!_proxy.IsNull()) {
				_proxy.Hide();
			}

			OnViewDisabledSignal.Dispatch();
			base.OnDisable();
		}

//* Leaderboard */
		public void SetLederboard(List<TournamentLeaderboardItemData> itemsData, IProfilePictureProvider profilePictureProvider, IBasicTournamentCampaignService basicTournamentCampaignService) {
			if (_proxy.IsNull()) {
                return;
			}
			// FindIndex returns -1 when the current player is absent; the clamp raises that to 0,
			// the top row, and this holds for an empty list too.
			_currentPlayerIndex = itemsData.FindIndex(itemData => itemData.IsCurrentPlayer);
            _currentPlayerIndex = Mathf.Clamp(_currentPlayerIndex, 0, itemsData.Count - 1);
			_leaderboardListCount = itemsData.Count;

			var leaderboardPlayerListProvider = new TournamentLeaderboardPlayerListProvider(_leaderboardItemPrefab, itemsData, profilePictureProvider, _itemHeight, basicTournamentCampaignService.CompletedTournamentService, basicTournamentCampaignService.TrialVisualConfiguration);
			_proxy.LeaderboardList.Setup(leaderboardPlayerListProvider);
			_proxy.LeaderboardListContainer.SafeSetActive(true);
		}

		public void ClearLeaderboard() {
			if (_proxy.IsNull()) {
				return;
			}
			_proxy.LeaderboardList.Clear();
		}

		public void SetLeaderboardOnCurrentPlayer() {
			if (_proxy.IsNull()) {
				return;
			}
			// InverseLerp turns the index into a fraction of the item count: index 5 of 20 items
			// gives 0.25, and zero items gives 0.
			var scrollPosition = Mathf.InverseLerp(0f, _leaderboardListCount, _currentPlayerIndex);
			_proxy.LeaderboardList.ScrollTo(scrollPosition);
		}

//* Animations */
		public void DisablePrizeView() {
			// The trigger is set only while the animator's object is active in the hierarchy.
			if (_proxy.IsNull() || !_proxy.Animator.gameObject.activeInHierarchy){
				return;
			}
			_proxy.Animator.SetTrigger(AnimatorLeaderboardOpenedParam);
		}

		public void DisableLeaderboardView() {
			if (_proxy.IsNull() || !_proxy.Animator.gameObject.activeInHierarchy) {
				return;
			}
			_proxy.Animator.SetTrigger(AnimatorPrizeOpenedParam);
		}
		
		/// <summary>
		/// The bundle argument is not used; the proxy is parented under this view's transform,
		/// placed relative to it rather than in world space.
		/// </summary>
		protected override BaseTrialPrizeViewProxy GetProxy(ScriptableTournamentBundle unused) {
			if (_proxy.IsNull()) {
				_proxy = Instantiate(_proxyPrefab, transform, false); 
			}
			return _proxy;
		}
	}

	
//* Decoration class */
	public class TournamentPrizeViewProxy : SimpleTrialPrizeViewProxy {
		[Header("Tournament Popup Data")]
		[SerializeField]
		private GameObject _prizeCollectContainer;
		[SerializeField]
		private GameObject _rankContainer;
		[SerializeField]
		private UnityEngine.UI.Text _rankLabel;
		[SerializeField]
		private UnityEngine.UI.Text _tournamentName;
		[SerializeField]
		private GameObject _topContainer;
		[SerializeField]
		private GameObject _leadeboardButton;
		[SerializeField]
		private Animator _animator;
		[SerializeField]
		private GameObject _viewContainer;
		[SerializeField]
		private UnityEngine.UI.Image[] _divs;
        [SerializeField]
		private UnityEngine.UI.Image[] _playerRankBackgroundImages;
		[SerializeField]
		private UnityEngine.UI.Text _okButtonLabel;
		
		[Header("Leaderboard Data")]
		[SerializeField]
		private TournamentLeaderboardDynamicList _leaderboardList;
		[SerializeField]
		private GameObject _leaderboardListContainer;
		
		/// <summary>
		/// Label shown while the prize is still claimable; the claimed label comes with a
		/// non-interactable confirm button.
		/// </summary>
		private const string BUTTON_CLAIM_TEXT = "OK";
		private const string BUTTON_CLAIMED_TEXT = "CLAIMED";
		
        public TournamentLeaderboardDynamicList LeaderboardList {
            get {return _leaderboardList;}
        }

        public GameObject LeaderboardListContainer {
			get { return _leaderboardListContainer; }
		}

		public Animator Animator {
			get { return _animator; }
		}
		
		public void SetUpView(TournamentPrizeCollectViewData viewData, IProfilePictureProvider profilePictureProvider) {
			if (viewData == null || viewData.Player == null) {
				return;
			}

			_viewContainer.SafeSetActive(true);
			_prizeCollectContainer.SafeSetActive(true);
			// The rank and the leaderboard button show only for eligible players, and the rank
			// text is updated only then.
			_rankContainer.SafeSetActive(viewData.IsEligable);
			_leadeboardButton.SafeSetActive(viewData.IsEligable);
			if (viewData.IsEligable) {
				_rankLabel.text = viewData.Player.Position.ToString();
			}
			SetConfirmButtonInteractable(!viewData.PrizeClaimed);
			_okButtonLabel.text = viewData.PrizeClaimed ? BUTTON_CLAIMED_TEXT : BUTTON_CLAIM_TEXT;
			_topContainer.SafeSetActive(true);
			_tournamentName.text = viewData.TournamentName.ToUpperInvariant();
			SetPlayerInfo(profilePictureProvider, viewData.Player);
			SetScore(viewData.Player.TournamentScore);
			// The second argument is true only when a prize exists.
			SetUpPrize(viewData.Prize, viewData.Prize != null, viewData.Player.Position);
		}

		/// <summary>
		/// Turns off the containers that SetUpView turns on; the rank container and leaderboard
		/// button keep their last state.
		/// </summary>
		public void Hide() {
			_viewContainer.SafeSetActive(false);
			_topContainer.SafeSetActive(false);
			_prizeCollectContainer.SafeSetActive(false);
		}
		
        protected override void OnInitialize(ScriptableTournamentBundle visualConfiguration) {
			base.OnInitialize(visualConfiguration);
			
			// Applies the bundle's divider, tournament name, rank text and rank outline colors.
			foreach (var div in _divs){
				div.color = visualConfiguration.DivColor;
			}
			_tournamentName.color = visualConfiguration.CompletedTournamentNameColor;
			_rankLabel.color = visualConfiguration.WinnerPositionTextColor;
			foreach (var image in _playerRankBackgroundImages){
				image.color = visualConfiguration.WinnerOutlineColor;
			}
		}
	}
	
	
//* Data class */
	public class TournamentPrizeCollectViewData {
		public TrialPrize Prize { get; set; }
		public LeaderboardPlayer Player { get; set; }
		public string TournamentName { get; set; }
		/// <summary>
		/// The mediator sets this true when the leaderboard has more than one entry.
		/// </summary>
		public bool IsEligable { get; set; }
		public bool PrizeClaimed { get; set; }
	}
}
