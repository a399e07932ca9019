/*
 * Mediates the tournament prize collect screen between its view and the completed tournament
 * service. When the view is enabled, it registers a back handler, takes CompletedTournamentService
 * from the campaign service, and loads the leaderboard to build the prize popup data.
 * _tournamentService is assigned only there, so the handlers that use it depend on the view having
 * been enabled first. Collecting calls CollectTrialPrize, plays the prize effects and then
 * dispatches the closed signal. The full results list is built from prize tiers, with each tier's
 * players after it. The listeners added in OnRegister and removed in OnRemove must stay paired.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.GUI.Trial.Tournament.Signals;
using BoardKings.Player;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.Tournament;
using BoardKings.Tournament.Communication.Signals;
using BoardKings.Tournament.Data;
using BoardKings.Utils.GUI;
using MideRel.Extensions;

namespace BoardKings.GUI.Trial.Tournament {
	public class TournamentPrizeCollectMediator : BaseTrialPrizeCollectMediator<TournamentPrizeCollectView> {
//* Variables */
		private TournamentService _tournamentService;
		/// <summary>
		/// True once the shown popup has a prize; OnPopupClosed reads it to decide whether to
		/// rebuild the view with the collected prize before the effects play.
		/// </summary>
		private bool _isWinPopup;
		
//* Properties */
		[Inject]
		public ITournamentCampaignService TournamentCampaignService { get; private set; }
		
        [Inject]
		public TournamentPrizeCollectOpenedSignal TournamentPrizeCollectOpenedSignal { get; private set; }
        
        [Inject]
		public TournamentPrizeCollectClosedSignal TournamentPrizeCollectClosedSignal { get; private set; }
		
		[Inject]
		public RequestCloseTournamentCampaignUISignal RequestCloseTournamentCampaignUISignal { get; private set; }

		[Inject]
		public TournamentSubViewShownSignal TournamentSubViewShownSignal { get; private set; }

        [Inject]
		public CloseUIPanelSignal CloseUIPanelSignal { get; private set; }
		
		
// ** Getters * /
		protected override IPlayerTrialData TrialData {
			// The campaign service also serves as the trial data for the base mediator.
			get { return TournamentCampaignService; }
		}


//* Lifecycle */
		public override void OnRegister() {
			base.OnRegister();
			
			MediatedView.CollectPrizeSignal.AddListener(OnPopupClosed);
			MediatedView.OnViewEnabledSignal.AddListener(OnViewEnabled);
			MediatedView.OnViewDisabledSignal.AddListener(OnViewDisabled);
			MediatedView.ShowLeaderboardButtonClickedSignal.AddListener(ShowLeaderboard);
			MediatedView.CloseLeaderboardButtonClickedSignal.AddListener(OnLeaderboardBackClicked);
			RequestCloseTournamentCampaignUISignal.AddListener(OnCloseRequested);

			InitializeView();
		}

		public override void OnRemove() {
			MediatedView.CollectPrizeSignal.RemoveListener(OnPopupClosed);
			MediatedView.OnViewEnabledSignal.RemoveListener(OnViewEnabled);
			MediatedView.OnViewDisabledSignal.RemoveListener(OnViewDisabled);
			MediatedView.ShowLeaderboardButtonClickedSignal.RemoveListener(ShowLeaderboard);
			MediatedView.CloseLeaderboardButtonClickedSignal.RemoveListener(OnLeaderboardBackClicked);
			RequestCloseTournamentCampaignUISignal.RemoveListener(OnCloseRequested);
			
			base.OnRemove();
		}

//* OnEnabled / OnDisabled */
		private void OnViewEnabled() {
			BackManager.RegisterBack(MediatedView, OnBackPressed, false);
			// Read again on every enable, so each opening of the screen uses the service's current
			// completed tournament.
			_tournamentService = TournamentCampaignService.CompletedTournamentService;
			
			ShowPrizeCollect();
		}

		private void OnViewDisabled() {
			BackManager.UnregisterBack(MediatedView);
		}

//* Presentation */
		private void OnBackPressed() {
			// Back first closes the full results list. On the prize page, an unclaimed prize
			// unregisters back handling and dispatches CloseUIPanelSignal with PrizeCollect; a
			// claimed prize dispatches it with Completed.
			if (MediatedView.IsShowingLeaderboard) {
				MediatedView.OnCloseLeaderboardButtonClicked();
			} else {
				if (!_tournamentService.PrizeClaimed) {
					BackManager.UnregisterBack(MediatedView);
					CloseUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.PrizeCollect);
				}
				else {
					CloseUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI,TournamentCampaignViewType.Completed);
				}
			}
		}

		private void OnLeaderboardBackClicked() {
			ShowPrizeCollect(true);
		}
		
		/// <summary>
		/// withAnim is true only when returning from the leaderboard, where the animator trigger
		/// switches back to the prize page before the data reloads.
		/// </summary>
		private void ShowPrizeCollect(bool withAnim = false) {
			if (withAnim) {
				MediatedView.DisableLeaderboardView();
			}
			MediatedView.SetLoadingIndicator(true);
			// The popup is built only after the leaderboard request resolves; failures go to
			// TrialExceptionHandler.
			_tournamentService.GetLeaderboard(true)
				.Then(() => {
					MediatedView.SetLoadingIndicator(false);
					// With no leaderboard entries the player is null, so no prize is looked up and
					// the view's SetUpView returns without drawing.
					var player = _tournamentService.Leaderboard.IsNullOrEmpty() ? null : _tournamentService.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId);
					TrialPrize prize = player != null ? GetPrizeByPosition(_tournamentService.GetPrizeByPosition(player.Position), _tournamentService.PrizeThemeId, _tournamentService.StickerPackStyles, _tournamentService.StickerPacksPrizes, _tournamentService.StickerPackAlbumId) : null;
					_isWinPopup = prize != null;
					var data = new TournamentPrizeCollectViewData {
						Player = player,
						Prize = prize,
						IsEligable = _tournamentService.Leaderboard.Count > 1,
						PrizeClaimed = _tournamentService.PrizeClaimed,
						TournamentName = _tournamentService.TrialName
					};
					
					MediatedView.SetUpView(data, ProfilePictureProvider);
					TournamentPrizeCollectOpenedSignal.Dispatch();
				})
				.Catch(ex => {
					TrialExceptionHandler.HandleTrialActionException(ex);
				});
		}

		private void OnCloseRequested(TournamentCampaignViewType viewType) {
			// Requests for any other view type are ignored.
			if (viewType == TournamentCampaignViewType.PrizeCollect) {
				if (MediatedView.IsShowingLeaderboard) {
					MediatedView.OnCloseLeaderboardButtonClicked();
					// From the leaderboard, the prize page is requested first and the collect
					// click is delayed by 0.7 on DelayedDispatcher, so the switch back starts
					// before collecting.
					DelayedDispatcher.Dispatch(() => {
						MediatedView.OnCollectClicked();
					}, 0.7f);
				} else {
					MediatedView.OnCollectClicked();
				}
			}
		}

		private void OnPopupClosed() {
			SFXManager.Play("TapClick");
			
			_tournamentService.CollectTrialPrize()
				.Then(result => {
					// A null result closes the popup with no effects and no report.
					if (result != null) {
						// A popup opened without a prize is rebuilt with the returned prize before
						// the effects play; setting _isWinPopup makes this happen at most once.
						if (!_isWinPopup) {
							_isWinPopup = true;
							var data = new TournamentPrizeCollectViewData {
								Player = _tournamentService.Leaderboard.IsNullOrEmpty() ? null : _tournamentService.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId),
								Prize = result,
								IsEligable = _tournamentService.Leaderboard.Count > 1,
								PrizeClaimed = _tournamentService.PrizeClaimed,
								TournamentName = _tournamentService.TrialName
							};
					
							MediatedView.SetUpView(data, ProfilePictureProvider);
						}
						
						ReportPrizeCollect(_tournamentService, BoardKings.Trial.Data.TrialTypes.Tournament);
						SpawnMultiplePrizeFX(result)
							.Then(() => {
								// The popup closes only after the effects promise resolves.
								ClosePopup();
							});
					} else {
						ClosePopup();
					}
				})
				.Catch(ex => {
					// On failure the popup closes first, then the error is handled.
					ClosePopup();
					HandlePrizeCollectActionException(ex);
				});	
			
		}
		
		private void ClosePopup() {
			TournamentPrizeCollectClosedSignal.Dispatch();
		}

		/// <summary>
		/// Hides the prize page, clears the old rows and reloads the leaderboard, then sets the new
		/// items and scrolls to the current player.
		/// </summary>
		private void ShowLeaderboard() {
			TournamentSubViewShownSignal.Dispatch(TournamentSubViewType.FullResults);
			MediatedView.DisablePrizeView();
			MediatedView.ClearLeaderboard();
			MediatedView.SetLoadingIndicator(true);
			_tournamentService.GetLeaderboard(true)
				.Then(() => {
					var itemsData = CreateLeaderboardItemsData();
					MediatedView.SetLederboard(itemsData, ProfilePictureProvider, TournamentCampaignService);
					MediatedView.SetLoadingIndicator(false);
					MediatedView.SetLeaderboardOnCurrentPlayer();
				})
				.Catch(ex => {
					TrialExceptionHandler.HandleTrialActionException(ex);
				});
		}
		
		/// <summary>
		/// Builds one flat list: for each prize tier, a Tier item, then a Player item for each
		/// player IsPlayerInTier places in it. For example, if position 1 falls in tier 0 and
		/// position 3 in tier 1, the list is Tier(0), Player 1, Tier(1), Player 3.
		/// </summary>
		private List<TournamentLeaderboardItemData> CreateLeaderboardItemsData() {
			var list = new List<TournamentLeaderboardItemData>();
			var position = 0;
			
			foreach (var tierData in _tournamentService.Prizes) {
				var tierItem = new TournamentLeaderboardItemData {
					ItemType = TournamentLeaderboardItemType.Tier,
					TierData = tierData,
					TierIndex = position
				};
				tierItem.StickerPackVisualData = SetStickerPackData(tierItem.TierData.GiftValuablesAmount, _tournamentService.StickerPackStyles, _tournamentService.StickerPacksPrizes, _tournamentService.StickerPackAlbumId);
				SetThemeData(tierItem);
				list.Add(tierItem);
				
				var playersInTier = GetPlayersInTier(tierData, _tournamentService.Leaderboard);
				foreach (var player in playersInTier) {
					var item = new TournamentLeaderboardItemData {
						ItemType = TournamentLeaderboardItemType.Player,
						PlayerData = player,
						IsCurrentPlayer = PlayerModel.PublicPlayerId == player.PublicPlayerId
					};
					
					list.Add(item);
				}
				// TierIndex counts tiers only, not player rows, so it matches the order of
				// _tournamentService.Prizes.
				position++;
			}
			
			return list;
		}

		private void SetThemeData(TournamentLeaderboardItemData tierItem) {
			// A theme name is looked up only when the tournament has a prize theme id and the
			// tier's gifts include a Theme valuable; otherwise it is null.
			if (!_tournamentService.PrizeThemeId.HasValue || tierItem.TierData.GiftValuablesAmount == null || tierItem.TierData.GiftValuablesAmount.All(gift => gift.Valuable != GiftingValuablesType.Theme)) {
				tierItem.ThemeName = null;
			} else {
				var themeId = _tournamentService.PrizeThemeId.Value;
				tierItem.ThemeName = InventoryModel.InventoryData.GetThemeData(themeId).ThemeName;	
			}
		}

		private IEnumerable<LeaderboardPlayer> GetPlayersInTier(LeaderboardPositionPrize<GiftingValuablesType> tierData, List<LeaderboardPlayer> players) {
			// Players keep leaderboard order; a player matched by several tiers would be listed
			// under each of them.
			return players.Where(player => _tournamentService.IsPlayerInTier(player.Position, tierData));
		}
	}
}
