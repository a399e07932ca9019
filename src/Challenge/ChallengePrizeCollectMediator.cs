/*
 * Runs the challenge win/lose prize popup. On open, it activates the popup, refreshes the
 * leaderboard and finds the local player. It then works out that player's tier and expected prize
 * and fills the view. Collecting, whether through the button or through back, calls
 * CollectTrialPrize. A returned prize fills the view if it was not already a win popup, reports
 * analytics and plays the prize effects before closing. A null result or an error closes the popup
 * at once. The flag _isWinPopup links the two flows, so the view is rebuilt on collect only when
 * the preview showed no prize.
 */
using System;
using strange.extensions.mediation.impl;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.Challenge;
using BoardKings.GUI.Trial;
using BoardKings.Services;
using BoardKings.GUI.Trial.Challenge.Configuration;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using Utils.GUI;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Trial.Data;
using MideRel.Extensions;

namespace BoardKings.GUI.Challenge
{
    public class ChallengePrizeCollectMediator : BaseTrialPrizeCollectMediator<ChallengePrizeCollectView>
    {
        [Inject]
        public IChallengeService ChallengeService { get; private set; }
        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [Inject]
        public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
        [Inject]
        public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

        /// <summary>
        /// Becomes true when the preview computed a prize, or on the first successful collect.
        /// While true, later collect results reuse the view as it is.
        /// </summary>
        private bool _isWinPopup;

        /// <summary>
        /// Points the base prize-collect logic at the challenge service as its trial data.
        /// </summary>
        protected override IPlayerTrialData TrialData
        {
            get
            {
                return ChallengeService;
            }
        }

        #region Mediator
        public override void OnRegister()
        {
            base.OnRegister();
            MediatedView.OnOpenRequestedSignal.AddListener(OnOpenRequested);
            MediatedView.OnCloseRequestedSignal.AddListener(OnCloseRequested);
            MediatedView.CollectPrizeSignal.AddListener(OnCollectPrizeRequested);
            // The view skips screen adjustment when no proxy exists yet, so this adjustment
            // follows view initialisation.
            InitializeView();
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }
        public override void OnRemove()
        {
            MediatedView.OnOpenRequestedSignal.RemoveListener(OnOpenRequested);
            MediatedView.OnCloseRequestedSignal.RemoveListener(OnCloseRequested);
            MediatedView.CollectPrizeSignal.RemoveListener(OnCollectPrizeRequested);
            base.OnRemove();
        }
        #endregion

        #region UI
        /// <summary>
        /// Also bound to the back button in OnOpenRequested, so pressing back collects instead of
        /// only dismissing.
        /// </summary>
        private void OnCollectPrizeRequested()
        {
            SFXManager.Play("TapClick");
            ChallengeService.CollectTrialPrize()
                .Then((TrialPrize result) =>
                {
                    if (result != null)
                    {
                        if (!_isWinPopup)
                        {
                            // Set before building the view, so a second successful collect does
                            // not rebuild it.
                            _isWinPopup = true;

                            // The result will contain the final player data.
                            var playerResult = ChallengeService.Leaderboard.IsNullOrEmpty() ?
                                default :
                                ChallengeService.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId);

                            var dynamicChallengeVisualConfiguration =
                                ChallengeService.TrialVisualConfiguration.SinglePlayerChallengeConfiguration;
                            var useDynamicPopup =
                                dynamicChallengeVisualConfiguration != null && dynamicChallengeVisualConfiguration.UseDynamicPopups;
                            // Tier is looked up by TournamentScore when dynamic popups are on and
                            // by leaderboard Position otherwise. If the player is not on the
                            // leaderboard, the tier is -1.
                            var playerTier = playerResult != default(LeaderboardPlayer) ?
                                ChallengeService.GetPlayerTier(useDynamicPopup
                                    ? playerResult.TournamentScore
                                    : playerResult.Position) :
                                -1;

                            // Update the UI texts according to the number the final player data.
                            MediatedView.SetUpView(playerResult, result, playerTier, ProfilePictureProvider);
                        }

                        // Report the analytics event.
                        ReportPrizeCollect(ChallengeService, ChallengeService.RunningChallengeType ?? TrialTypes.Tournament);

                        // Spawn all the prizes in sequence and close the popup after they finish spawning.
                        SpawnMultiplePrizeFX(result)
                            .Then(() =>
                            {
                                // The popup closes only after every prize effect has finished
                                // spawning.
                                ClosePopup();
                            });
                    }
                    else
                    {
                        // A null prize result still closes the popup, with no effects or
                        // analytics.
                        ClosePopup();
                    }
                })
                .Catch((Exception ex) =>
                {
                    // The popup is closed before the exception is handled, so an error never
                    // leaves it open.
                    ClosePopup();
                    HandlePrizeCollectActionException(ex);
                });
        }

        private void OnOpenRequested()
        {
            gameObject.SafeSetActive(true);
            SetUpPrizeView();
            BackManager.RegisterBack(MediatedView, OnCollectPrizeRequested, true);
            UIPanelOpenedSignal.Dispatch(UIPanelType.ChallengeWinLosePopup);
        }

        private void SetUpPrizeView()
        {
            // The loading indicator stays on until the leaderboard request resolves. The true
            // argument is passed through to GetLeaderboard unchanged.
            MediatedView.SetLoadingIndicator(true);
            ((IPlayerTrialService)ChallengeService).GetLeaderboard(true)
                .Then(() =>
                {
                    MediatedView.SetLoadingIndicator(false);

                    // The result will contain the final player data.
                    var playerResult = ChallengeService.Leaderboard.IsNullOrEmpty() ?
                        default :
                        ChallengeService.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId);

                    SinglePlayerChallengeConfiguration dynamicChallengeVisualConfiguration =
                        ChallengeService.TrialVisualConfiguration.SinglePlayerChallengeConfiguration;
                    bool useDynamicPopup =
                        dynamicChallengeVisualConfiguration != null && dynamicChallengeVisualConfiguration.UseDynamicPopups;
                    // Gives 0 when the player is missing. Otherwise it uses the score or the
                    // position, matching the tier rule used on collect. For example, with dynamic
                    // popups on and TournamentScore 1500, it gives 1500.
                    long finalPosition = playerResult == default(LeaderboardPlayer)
                        ? 0
                        : useDynamicPopup
                            ? playerResult.TournamentScore
                            : playerResult.Position;
                    var playerTier = playerResult != default(LeaderboardPlayer) ?
                        ChallengeService.GetPlayerTier(finalPosition) :
                        -1;
                    // The expected prize is derived from the same value as the tier, using the
                    // challenge's sticker pack styles, prizes and album id. It is null when the
                    // player is not on the leaderboard.
                    TrialPrize prize = playerResult != default(LeaderboardPlayer) ?
                        GetPrizeByPosition(
                                            ChallengeService.GetPrizeByPosition(finalPosition),
                                            styles: ChallengeService.StickerPackStyles,
                                            stickerPacksPrizes: ChallengeService.StickerPacksPrizes,
                                            albumId: ChallengeService.StickerPackAlbumId
                                            ) :
                        null;

                    // When this stays false, the first collect result rebuilds the view with the
                    // actual prize.
                    _isWinPopup = prize != null;
                    // Update the UI texts according to the number the final player data.
                    MediatedView.SetUpView(playerResult, prize, playerTier, ProfilePictureProvider);
                })
                .Catch((Exception ex) =>
                {
                    TrialExceptionHandler.HandleTrialActionException(ex);
                });
        }

        private void OnCloseRequested()
        {
            ClosePopup();
        }

        /// <summary>
        /// Plays the close sound, deactivates the view and announces the popup as closed. It is
        /// shared by the close request, the collect completion and the error paths.
        /// </summary>
        private void ClosePopup()
        {
            SFXManager.Play("PopupClose");
            MediatedView.gameObject.SafeSetActive(false);
            UIPanelClosedSignal.Dispatch(UIPanelType.ChallengeWinLosePopup);
        }
        #endregion UI
    }
}
