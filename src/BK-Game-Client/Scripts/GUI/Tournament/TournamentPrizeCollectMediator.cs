/*
 * Links the tournament prize popup view to the service of the tournament that has just ended. Each
 * time the view is enabled, it registers back handling, takes CompletedTournamentService, fetches
 * the leaderboard and fills the view with the player's rank and prize. Pressing collect claims the
 * prize through the service, reports it, plays the prize effects and then dispatches the closed
 * signal; if the claim fails, it closes and shows an error popup. The leaderboard button switches
 * to a full list that shows each prize tier followed by the players placed in it.
 * _tournamentService is set only in OnViewEnabled, so every other handler depends on that having
 * run first.
 */
using BoardKings.GUI.PlayerTrial;
using BoardKings.GUI.Tournament.Signals;
using BoardKings.Player;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using BoardKings.Tournament;
using BoardKings.Tournament.Communication.Signals;
using BoardKings.Tournament.Data;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.Tournament
{
    public class TournamentPrizeCollectMediator : BaseTrialPrizeCollectMediator
    {
        /// <summary>
        /// The base mediator reaches the view through this property, so the shared prize-collect
        /// logic runs on the injected tournament view.
        /// </summary>
        override public BaseTrialPrizeCollectView PrizeCollectMediatedView { get { return TournamentPrizeMediatedView; } }

        [Inject] public TournamentPrizeCollectView TournamentPrizeMediatedView { get; private set; }
        [Inject] public ITournamentCampaignService TournamentCampaignService { get; private set; }
        [Inject] public TournamentPrizeCollectOpenedSignal TournamentPrizeCollectOpenedSignal { get;  private set; }
        [Inject] public TournamentPrizeCollectClosedSignal TournamentPrizeCollectClosedSignal { get; private set; }
        [Inject] public RequestCloseTournamentCampaignUISignal RequestCloseTournamentCampaignUISignal { get; private set; }
        [Inject] public TournamentSubViewShownSignal TournamentSubViewShownSignal { get; private set; }
        [Inject] public CloseUIPanelSignal CloseUIPanelSignal { get; private set; }

        /// <summary>
        /// Reassigned on every view enable, so a later tournament replaces the earlier one.
        /// </summary>
        private TournamentService _tournamentService;

        /// <summary>
        /// True while the shown data carries a prize; OnPopupClosed reads it to decide whether to
        /// rebuild the view with the claimed prize.
        /// </summary>
        private bool _isWinPopup;

        public override void OnRegister()
        {
            base.OnRegister();
            TournamentPrizeMediatedView.CollectPrizeSignal.AddListener(OnPopupClosed);
            TournamentPrizeMediatedView.OnViewEnabledSignal.AddListener(OnViewEnabled);
            TournamentPrizeMediatedView.OnViewDisabledSignal.AddListener(OnViewDisabled);
            TournamentPrizeMediatedView.ShowLeaderboardButtonClickedSignal.AddListener(ShowLeaderboard);
            TournamentPrizeMediatedView.CloseLeaderboardButtonClickedSignal.AddListener(OnLeaderboardBackClicked);
            RequestCloseTournamentCampaignUISignal.AddListener(OnCloseRequested);
            
            // Colours are applied once, at registration, not each time the view is enabled.
            TournamentPrizeMediatedView.Initialize(TournamentCampaignService.TournamentVisualConfiguration);
        }

        public override void OnRemove()
        {
            // Removes exactly the listeners added in OnRegister before the base cleanup runs.
            TournamentPrizeMediatedView.CollectPrizeSignal.RemoveListener(OnPopupClosed);
            TournamentPrizeMediatedView.OnViewEnabledSignal.RemoveListener(OnViewEnabled);
            TournamentPrizeMediatedView.OnViewDisabledSignal.RemoveListener(OnViewDisabled);
            TournamentPrizeMediatedView.ShowLeaderboardButtonClickedSignal.RemoveListener(ShowLeaderboard);
            TournamentPrizeMediatedView.CloseLeaderboardButtonClickedSignal.RemoveListener(OnLeaderboardBackClicked);
            RequestCloseTournamentCampaignUISignal.RemoveListener(OnCloseRequested);
            base.OnRemove();
        }

        private void OnViewEnabled()
        {
            // Paired with UnregisterBack in OnViewDisabled, so back handling exists only while the
            // view is active.
            BackManager.RegisterBack(TournamentPrizeMediatedView, OnBackPressed, false);
            // Must be assigned before ShowPrizeCollect, which reads it straight away.
            _tournamentService = TournamentCampaignService.CompletedTournamentService;
            ShowPrizeCollect();
        }

        private void OnViewDisabled()
        {
            BackManager.UnregisterBack(TournamentPrizeMediatedView);
        }

        private void OnBackPressed()
        {
            // Back first leaves the leaderboard and returns to the prize panel instead of closing
            // the popup.
            if (TournamentPrizeMediatedView.IsShowingLeaderboard)
            {
                TournamentPrizeMediatedView.OnCloseLeaderboardButtonClicked();
            }
            else
            {
                // If the prize is still unclaimed, it drops its back handler and asks to close the
                // PrizeCollect view; if claimed, it asks to close with the Completed view type
                // instead.
                if (!_tournamentService.PrizeClaimed)
                {
                    BackManager.UnregisterBack(TournamentPrizeMediatedView);
                    CloseUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.PrizeCollect);
                }
                else
                {
                    CloseUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.Completed);
                }
            }
        }

        private void OnLeaderboardBackClicked()
        {
            // Coming back from the leaderboard plays the animation back to the prize panel and
            // then reloads the data.
            ShowPrizeCollect(true);
        }

        private void ShowPrizeCollect(bool withAnim = false)
        {
            if (withAnim)
            {
                TournamentPrizeMediatedView.DisableLeaderboardView();
            }

            // The loading indicator stays on until the leaderboard request resolves.
            TournamentPrizeMediatedView.SetLoadingIndicator(true);
            _tournamentService.GetLeaderboard(true).Then(() =>
            {
                TournamentPrizeMediatedView.SetLoadingIndicator(false);

                // A null or empty leaderboard gives no player and therefore no prize. For example,
                // a player in position 3 gets the service's prize for position 3, which the base
                // GetPrizeByPosition turns into a TrialPrize using the theme id.
                LeaderboardPlayer currentPlayer = (_tournamentService.Leaderboard.IsNullOrEmpty()) ? null : _tournamentService.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId);
                TrialPrize prize = (currentPlayer != null) ? GetPrizeByPosition(_tournamentService.GetPrizeByPosition(currentPlayer.Position), _tournamentService.PrizeThemeId) : null;
                _isWinPopup = prize != null;

                // Eligibility needs more than one leaderboard entry, so a lone player sees no rank
                // and no leaderboard button.
                var viewData = new TournamentPrizeCollectViewData
                {
                    Player = currentPlayer,
                    Prize = prize,
                    IsEligable = _tournamentService.Leaderboard.Count > 1,
                    PrizeClaimed = _tournamentService.PrizeClaimed,
                    TournamentName = _tournamentService.TrialName,
                };

                TournamentPrizeMediatedView.SetUpView(viewData, ProfilePictureProvider);
                // Dispatched after every setup, including the one on returning from the
                // leaderboard.
                TournamentPrizeCollectOpenedSignal.Dispatch();
            });
        }

        /// <summary>
        /// Reacts only to PrizeCollect requests and takes the same path as the collect button.
        /// </summary>
        private void OnCloseRequested(TournamentCampaignViewType viewType)
        {
            if (viewType == TournamentCampaignViewType.PrizeCollect)
            {
                if (TournamentPrizeMediatedView.IsShowingLeaderboard)
                {
                    // The collect is queued with DelayedDispatcher to run 0.7 s later, not called
                    // right away.
                    TournamentPrizeMediatedView.OnCloseLeaderboardButtonClicked();
                    //make sure the leaderboard enough time to disable
                    DelayedDispatcher.Dispatch(() => { TournamentPrizeMediatedView.OnCollectClicked(); }, 0.7f);
                }
                else
                {
                    TournamentPrizeMediatedView.OnCollectClicked();
                }
            }
        }

        private void OnPopupClosed()
        {
            SFXManager.Play("TapClick", false);
            // A non-null result is the claimed prize; a null result just closes the popup.
            _tournamentService.CollectTrialPrize().Then(result => 
            {
                if (result != null)
                {
                    // When the popup showed no prize, it is rebuilt around the returned prize so
                    // the effects play over the shown reward.
                    if (!_isWinPopup)
                    {
                        _isWinPopup = true;

                        var viewData = new TournamentPrizeCollectViewData
                        {
                            Player = (_tournamentService.Leaderboard.IsNullOrEmpty()) ? null : _tournamentService.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId),
                            Prize = result,
                            IsEligable = _tournamentService.Leaderboard.Count > 1,
                            PrizeClaimed = _tournamentService.PrizeClaimed,
                            TournamentName = _tournamentService.TrialName,
                        };

                        TournamentPrizeMediatedView.SetUpView(viewData, ProfilePictureProvider);
                    }

                    // Reported as a tournament trial before the effects start.
                    ReportPrizeCollect(_tournamentService, Challenge.Data.TrialTypes.Tournament);
                    // The closed signal waits until the prize effects have finished.
                    SpawnMultiplePrizeFX(result).Then(() => {
                        ClosePopup();
                    });
                }
                else
                {
                    ClosePopup();
                }
            }).Catch(ex =>
            {
                ClosePopup();
                
                // The view closes first, and then a critical SomethingWrong popup is shown.
                ShowPopupSignal.Dispatch(new GUI.Popup.Signals.ShowPopupData(Popup.PopupType.SomethingWrong, null, Popup.PopupPriorityType.Critical));
            });
        }

        private void ClosePopup()
        {
            // Only dispatches the signal; the panel itself is not hidden here.
            TournamentPrizeCollectClosedSignal.Dispatch();
        }

        private void ShowLeaderboard()
        {
            // Announces the FullResults sub view, animates the prize panel out and clears old rows
            // before the new data arrives.
            TournamentSubViewShownSignal.Dispatch(TournamentSubViewType.FullResults);
            TournamentPrizeMediatedView.DisablePrizeView();
            TournamentPrizeMediatedView.ClearLeaderboard();
            
            TournamentPrizeMediatedView.SetLoadingIndicator(true);
            _tournamentService.GetLeaderboard(true).Then(() =>
            {
                List<TournamentLeaderboardItemData> itemsData = CreateLeaderboardItemsData();
                
                TournamentPrizeMediatedView.SetLederboard(itemsData, ProfilePictureProvider, TournamentCampaignService);
                TournamentPrizeMediatedView.SetLoadingIndicator(false);
                // Runs after SetLederboard, which stores the index and count that this scroll
                // uses.
                TournamentPrizeMediatedView.SetLeaderboardOnCurrentPlayer();
            });
        }

        /// <summary>
        /// Builds one flat list in prize-tier order: a Tier item with its index, then the players
        /// placed in that tier in leaderboard order. For example, tiers 1–1 and 2–5 with four
        /// players give Tier0, P1, Tier1, P2, P3, P4. A player that IsPlayerInTier places in no
        /// tier is left out, and one it places in two tiers appears twice.
        /// </summary>
        private List<TournamentLeaderboardItemData> CreateLeaderboardItemsData()
        {
            var tiersAndPlayersItemsList = new List<TournamentLeaderboardItemData>();

            int tierIndex = 0;
            foreach (LeaderboardPositionPrize<GiftingValuablesType> tierData in _tournamentService.Prizes)
            {
                var tierItem = new TournamentLeaderboardItemData
                {
                    ItemType = TournamentLeaderboardItemType.Tier,
                    TierData = tierData,
                    TierIndex = tierIndex,
                };
                SetThemeData(tierItem);
                tiersAndPlayersItemsList.Add(tierItem);

                IEnumerable<LeaderboardPlayer> playersInPositionRange = GetPlayersInTier(tierData, _tournamentService.Leaderboard);
                foreach (LeaderboardPlayer playerInTier in playersInPositionRange)
                {
                    var playerItem = new TournamentLeaderboardItemData
                    {
                        ItemType = TournamentLeaderboardItemType.Player,
                        PlayerData = playerInTier,
                        IsCurrentPlayer = PlayerModel.PublicPlayerId == playerInTier.PublicPlayerId,
                    };
                    tiersAndPlayersItemsList.Add(playerItem);
                }

                tierIndex++;
            }

            return tiersAndPlayersItemsList;
        }

        /// <summary>
        /// ThemeName is set only when the tournament has a theme id and this tier's gifts include a
        /// Theme valuable. A null or empty gift list leaves it null, because All is true for an
        /// empty list.
        /// </summary>
        private void SetThemeData(TournamentLeaderboardItemData tierItem)
        {
            if (!_tournamentService.PrizeThemeId.HasValue ||
                tierItem.TierData.GiftValuablesAmount == null ||
                tierItem.TierData.GiftValuablesAmount.All(gift => gift.Valuable != GiftingValuablesType.Theme))
            {
                tierItem.ThemeName = null;
                return;
            }

            byte themeId = _tournamentService.PrizeThemeId.Value;
            tierItem.ThemeName = InventoryModel.InventoryData.GetThemeData(themeId).ThemeName;
        }

        private IEnumerable<LeaderboardPlayer> GetPlayersInTier(LeaderboardPositionPrize<GiftingValuablesType> tierData, List<LeaderboardPlayer> players)
        {
            // Where is deferred, so the filter runs when the loop above enumerates it.
            return players.Where(player => _tournamentService.IsPlayerInTier(player.Position, tierData));
        }
    }
}
