/*
 * Unity view for the tournament prize popup. It shows rank, tournament name, score, prize and the
 * state of the claim button from the view data, and it holds the full leaderboard in a dynamic
 * list. Enabling and disabling broadcast signals that the mediator listens to, and the leaderboard
 * buttons set IsShowingLeaderboard before dispatching their signals. Animator triggers switch
 * between the prize panel and the leaderboard panel, and colours come from the tournament visual
 * configuration at initialization.
 */
using BoardKings.GUI.PlayerTrial;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using BoardKings.Tournament;
using BoardKings.Utils;
using MideRel.Extensions;
using System;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Tournament
{
    public class TournamentPrizeCollectView : BaseTrialPrizeCollectView
    {
        /// <summary>
        /// The claim button reads OK until the prize is claimed and CLAIMED after that.
        /// </summary>
        private const string BUTTON_CLAIM_TEXT = "OK";
        private const string BUTTON_CLAIMED_TEXT = "CLAIMED";

        [Header("Tournament Popup Data")]
        [SerializeField] private GameObject _prizeCollectContainer;
        [SerializeField] private GameObject _rankContainer;
        [SerializeField] private Text _rankLabel;
        [SerializeField] private Text _tournamentName;
        [SerializeField] private GameObject _topContainer;
        [SerializeField] private GameObject _leadeboardButton;
        [SerializeField] private Animator _animator;
        [SerializeField] private GameObject _viewContainer;
        [SerializeField] private Image[] _divs;
        [SerializeField] private Image[] _playerRankBackgroundImages;
        [SerializeField] private Text _okButtonLabel;

        [Header("Leaderboard Data")]
        [SerializeField] private float _itemHeight;
        [SerializeField] private TournamentLeaderboardDynamicList _leaderboardList;
        [SerializeField] private GameObject _leaderboardItemPrefab;
        [SerializeField] private GameObject _leaderboardListContainer;

        /// <summary>
        /// Passed to SetUpPrize; true when the view data carries a prize.
        /// </summary>
        private bool _isWinPopup;
        /// <summary>
        /// Written by SetLederboard and read by SetLeaderboardOnCurrentPlayer, so the list must be
        /// set before scrolling.
        /// </summary>
        private int _leaderboardListCount;
        private int _currentPlayerIndex;
        
        //broadcast signals
        public readonly Signal OnViewEnabledSignal = new Signal();
        public readonly Signal OnViewDisabledSignal = new Signal();
        public readonly Signal ShowLeaderboardButtonClickedSignal = new Signal();
        public readonly Signal CloseLeaderboardButtonClickedSignal = new Signal();

        /// <summary>
        /// Trigger names are hashed once and shared by all instances.
        /// </summary>
        private static readonly int AnimatorLeaderboardOpenedParam = Animator.StringToHash("Leaderboard");
        private static readonly int AnimatorPrizeOpenedParam = Animator.StringToHash("Prize");
        
        /// <summary>
        /// Changed only by the two leaderboard click handlers.
        /// </summary>
        public bool IsShowingLeaderboard { get; private set; }

        public void SetUpView(TournamentPrizeCollectViewData viewData, IProfilePictureProvider profilePictureProvider)
        {
            // Missing data or a missing player leaves the view untouched, so after OnDisable the
            // containers stay hidden.
            if (viewData == null || viewData.Player == null)
            {
                return;
            }
            
            _isWinPopup = viewData.Prize != null;

            _viewContainer.SafeSetActive(true);
            _prizeCollectContainer.SafeSetActive(true);
            // The rank and the leaderboard button are shown only to eligible players.
            _rankContainer.SafeSetActive(viewData.IsEligable);
            _leadeboardButton.SafeSetActive(viewData.IsEligable);
            
            if (viewData.IsEligable)
            {
                _rankLabel.text = viewData.Player.Position.ToString();
            }

            // Once the prize is claimed, the button stops responding and reads CLAIMED.
            SetConfirmButtonInteractable(!viewData.PrizeClaimed);
            _okButtonLabel.text = (viewData.PrizeClaimed) ? BUTTON_CLAIMED_TEXT : BUTTON_CLAIM_TEXT;
            
            _topContainer.SafeSetActive(true);
            // Calls ToUpperInvariant directly, so TournamentName must not be null.
            _tournamentName.text = viewData.TournamentName.ToUpperInvariant();

            SetPlayerInfo(profilePictureProvider, viewData.Player);
            SetScore(viewData.Player.TournamentScore);
            SetUpPrize(viewData.Prize, _isWinPopup);
        }

        public void OnShowLeaderboardButtonClicked()
        {
            IsShowingLeaderboard = true;
            ShowLeaderboardButtonClickedSignal.Dispatch();
        }
        
        public void OnCloseLeaderboardButtonClicked()
        {
            IsShowingLeaderboard = false;
            CloseLeaderboardButtonClickedSignal.Dispatch();
        }
        
        protected override void OnInitialize(ScriptableTournamentBundle visualConfiguration)
        {
            foreach (Image div in _divs)
            {
                div.color = visualConfiguration.DivColor;
            }

            _tournamentName.color = visualConfiguration.CompletedTournamentNameColor;
            _rankLabel.color = visualConfiguration.WinnerPositionTextColor;

            foreach (Image playerRankBackgroundImage in _playerRankBackgroundImages)
            {
                playerRankBackgroundImage.color = visualConfiguration.WinnerOutlineColor;
            }
        }

        protected override void OnEnable()
        {
            // Enabling the view makes the mediator reload the tournament and refill the view.
            OnViewEnabledSignal.Dispatch();
        }

        protected override void OnDisable()
        {
            // The containers are hidden on disable, so the next SetUpView decides what reappears.
            _viewContainer.SafeSetActive(false);
            _topContainer.SafeSetActive(false);
            _prizeCollectContainer.SafeSetActive(false);
            OnViewDisabledSignal.Dispatch();
            base.OnDisable();
        }
        
        public void SetLederboard(List<TournamentLeaderboardItemData> itemsData, IProfilePictureProvider profilePictureProvider, IBasicTournamentCampaignService basicTournamentCampaignService)
        {
            // FindIndex gives -1 when there is no current player, and the clamp turns that into 0,
            // the top of the list; an empty list also gives 0.
            _currentPlayerIndex = itemsData.FindIndex(itemData => itemData.IsCurrentPlayer);
            _currentPlayerIndex = Mathf.Clamp(_currentPlayerIndex, 0, itemsData.Count - 1);
            _leaderboardListCount = itemsData.Count;
            
            var listData = new TournamentLeaderboardPlayerListProvider(_leaderboardItemPrefab, itemsData, profilePictureProvider, _itemHeight, basicTournamentCampaignService.CompletedTournamentService, basicTournamentCampaignService.TournamentVisualConfiguration);
            
            _leaderboardList.Setup(listData);

            _leaderboardListContainer.SafeSetActive(true);
        }

        public void ClearLeaderboard()
        {
            _leaderboardList.Clear();
        }
        
        public void SetLeaderboardOnCurrentPlayer()
        {
            // Example: 20 items with the player at index 5 gives 0.25. With a count of 0,
            // InverseLerp returns 0.
            float normalizedPos = Mathf.InverseLerp(0f, _leaderboardListCount, _currentPlayerIndex);
            _leaderboardList.ScrollTo(normalizedPos);
        }

        public void DisablePrizeView()
        {
            // While the animator is inactive, no trigger is set, so no switch animation waits for
            // later.
            if (!_animator.gameObject.activeInHierarchy)
            {
                return;
            }

            _animator.SetTrigger(AnimatorLeaderboardOpenedParam);
        }
        
        public void DisableLeaderboardView()
        {
            if (!_animator.gameObject.activeInHierarchy)
            {
                return;
            }

            _animator.SetTrigger(AnimatorPrizeOpenedParam);
        }
    }
}
