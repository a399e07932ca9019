/*
 * Drives the dynamic challenge info popup by wiring view events to open, close and the back
 * button. On open it fills the view with the challenge's actions and, once the leaderboard has
 * loaded, its prize tiers. The tier list comes from the service's prizes and marks the tier the
 * current player sits in. It also attaches sticker-pack badge data, whose style sprite is filled
 * in later when the album pack assets arrive. OnRemove removes the subscriptions that OnRegister
 * adds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.GUI.StickerBook;
using BoardKings.GUI.Trial;
using BoardKings.Player;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using BoardKings.Tournament.Communication;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using Utils.GUI;

namespace BoardKings.GUI.Challenge
{
    public class DynamicChallengeInfoMediator : Mediator
    {
        [Inject]
        public DynamicChallengeInfoView MediatedView { get; private set; }

        [Inject]
        public BoardKings.Challenge.IChallengeService ChallengeService { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public ITrialExceptionHandler TrialExceptionHandler { get; private set; }

        [Inject]
        public IBackManager BackManager { get; private set; }

        [Inject]
        public IStickerBookService StickerBookService { get; private set; }

        [Inject]
        public IStickerBookAssetProvider StickerBookAssetProvider { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [Inject]
        public CloseUIPanelSignal CloseUIPanelSignal { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();

            MediatedView.OnViewEnabled += OnViewEnabled;
            MediatedView.OnViewDisabled += OnViewDisabled;
            MediatedView.OpenRequested += OnOpen;
            MediatedView.CloseRequested += OnClose;

            // The view may already be enabled before registration, so its enable event has already
            // fired unseen; calling the handler here still registers the back handler.
            if (MediatedView.IsEnabled)
            {
                OnViewEnabled();
            }

            MediatedView.Initialize(ChallengeService.TrialVisualConfiguration);

            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        public override void OnRemove()
        {
            MediatedView.OnViewEnabled -= OnViewEnabled;
            MediatedView.OnViewDisabled -= OnViewDisabled;
            MediatedView.OpenRequested -= OnOpen;
            MediatedView.CloseRequested -= OnClose;

            base.OnRemove();
        }

        private void OnViewReset()
        {
            MediatedView.Initialize(ChallengeService.TrialVisualConfiguration);
        }

        private void OnViewEnabled()
        {
            // While the view is enabled, a back press routes to OnClose; OnViewDisabled removes
            // this so a disabled popup no longer takes back presses.
            BackManager.RegisterBack(MediatedView, OnClose);
        }

        private void OnViewDisabled()
        {
            BackManager.UnregisterBack(MediatedView);
        }

        private void OnOpen()
        {
            SFXManager.Play("PopupOpen");

            GameObjectUtils.SafeSetActive(MediatedView.gameObject, true);
            MediatedView.SetCloseButtonInteractive(true);

            SetChallengeInfo();
        }

        private void OnClose()
        {
            SFXManager.Play("TapClick");
            SFXManager.Play("PopupClose");

            // The close button is made non-interactive before hiding; OnOpen turns it back on.
            MediatedView.SetCloseButtonInteractive(false);
            GameObjectUtils.SafeSetActive(MediatedView.gameObject, false);
        }

        private void SetChallengeInfo()
        { 
            // Actions are shown at once, but tiers wait for the leaderboard because the player's
            // own tier is found from their leaderboard score.
            MediatedView.SetupActions(ChallengeService.TrialActionInfo);

            MediatedView.SetLoadingIndicator(true);
            ((IPlayerTrialService)ChallengeService).GetLeaderboard().Then(() =>
            {
                MediatedView.SetLoadingIndicator(false);
                SetupTiers();
            });
        }

        private void SetupTiers()
        {
            var isPlayerEligible = ChallengeService.IsPlayerEligibleForTrial;
            // An ineligible player gets no tier list: the view receives null together with the
            // condition score.
            if (!isPlayerEligible)
            {
                MediatedView.SetupTiers(null, ChallengeService.PlayerConditionScore);
                return;
            }
            
            // With no prizes the method returns without updating the view's tiers.
            if (ChallengeService.Prizes == null)
            {
                return;
            }

            var tiers = new List<ChallengeTierInfo>();
            var tierIndex = 0;

            foreach (var tierData in ChallengeService.Prizes)
            {
                // Tiers without gift valuables are skipped and do not advance tierIndex, so
                // TierNumber stays contiguous: prizes [A, empty, B] give tier numbers 0 and 1.
                if (tierData.GiftValuablesAmount.IsNullOrEmpty())
                {
                    continue;
                }

                var tierScore = GetTierScore(tierData);
                // playerData is null when the leaderboard is empty or the player is not found, and
                // then no tier is marked as the player's.
                var playerData = ChallengeService.Leaderboard.IsNullOrEmpty() ? null : ChallengeService.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId);
                var tierInfo = new ChallengeTierInfo
                {
                    TierNumber = tierIndex,
                    TierScore = tierScore.GetCommaShortFormatCash(),
                    IsCurrentPlayerTier = playerData != null ? ChallengeService.IsPlayerInTier(playerData.TournamentScore, tierData) : false,
                    Prizes = tierData.GiftValuablesAmount,
                };

                // Only the first sticker-pack gift is used, and its Amount, cast to int, serves as
                // the key into StickerPacksPrizes and StickerPackStyles.
                var stickerPackPrize = tierData.GiftValuablesAmount.FirstOrDefault(g => g.Valuable == GiftingValuablesType.StickerPack);
                if (stickerPackPrize != null && ChallengeService.StickerPackStyles != null)
                {
                    tierInfo.StickerRewardVisualData = GetStickerBadgeData((int) stickerPackPrize.Amount);
                }
                tiers.Add(tierInfo);
                tierIndex++;
            }

            MediatedView.SetupTiers(tiers, ChallengeService.PlayerConditionScore);
        }

        private int GetTierScore(LeaderboardPositionPrize<GiftingValuablesType> tierData)
        {
            // Returns the position shown as the tier's threshold. Between gives the lower of the
            // two bounds, so values 10 and 4 give 4. Equal and GreaterThanOrEqual use the first
            // value, and any other operator yields 0.
            switch (tierData.PositionOperator)
            {
                case PositionOperatorType.Between:
                    return Math.Min(tierData.PositionOperatorValue1, tierData.PositionOperatorValue2);
                case PositionOperatorType.Equal:
                case PositionOperatorType.GreaterThanOrEqual:
                    return tierData.PositionOperatorValue1;
                default:
                    return 0;
            }
        }

        private StickerPackBadgeVisualData GetStickerBadgeData(int stickerInfoIndex)
        {
            // Starts with the fallback style image and colour, so the badge has a style even if no
            // skin is found.
            var visualData = new StickerPackBadgeVisualData
            {
                StyleImage = StickerExtensions.GetFallbackPackIndicator(),
                StyleColor = StickerExtensions.GetFallbackPackTextColor(),
                TextColor = UnityEngine.Color.white,
            };

            StickerPackPrizeInfo prizeInfo;
            // Stars, sticker count and rarity text come from the prize info under the index;
            // without a match they keep their defaults.
            if (ChallengeService.StickerPacksPrizes != null && ChallengeService.StickerPacksPrizes.TryGetValue(stickerInfoIndex, out prizeInfo))
            {
                visualData.NumberOfStars = prizeInfo.StickerRarity.ToLevel();
                visualData.StickersCount = prizeInfo.StickerCount;
                visualData.StickersOfRarityText = prizeInfo.StickersOfRarityText;
            }

            string stickerPackStyle = null;
            if (ChallengeService.StickerPackStyles != null)
            {
                ChallengeService.StickerPackStyles.TryGetValue(stickerInfoIndex, out stickerPackStyle);
            }
            // Asset loading is asynchronous, so visualData is returned right away with fallback
            // styling. The callback later swaps in the skin's sprite and colour and calls Update
            // on it. A missing skin or sprite leaves the fallback in place.
            StickerBookAssetProvider.GetAlbumPackAssets(StickerBookService.ActiveAlbumId).Then(packAssets =>
            {
                var skin = packAssets.PackSkins.GetSkinById(stickerPackStyle);
                if (skin == null || skin.IndicationSprite.IsNull())
                {
                    return;
                }

                visualData.StyleImage = skin.IndicationSprite;
                visualData.StyleColor = skin.PackColor;
                visualData.Update();
            });

            return visualData;
        }
    }
}
