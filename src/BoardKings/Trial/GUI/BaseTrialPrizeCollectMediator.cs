/*
 * Abstract base for trial prize collection screens. It turns a leaderboard tier's gift list into a
 * TrialPrize, plays the prize out one resource at a time and reports the claim to analytics.
 * SpawnMultiplePrizeFX chains keys, energy, gems and theme through Promise.Sequence. Each non-zero
 * step dispatches a flying-resource effect at the view's position for that type, credits the
 * resource with a sound and resolves after a fixed delay, so the next step waits. Keys are
 * credited later through the delayed dispatcher, energy and gems at once, and the theme is
 * unlocked in a final step after its effect. Subclasses supply the view, which must give a
 * position for each resource type.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.Challenge.Data;
using BoardKings.Economy;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Inventory;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;
using RSG;
using strange.extensions.mediation.impl;
using System;
using System.Linq;
using UnityEngine;

namespace BoardKings.GUI.PlayerTrial
{
    public abstract class BaseTrialPrizeCollectMediator : Mediator
    {
        /// <summary>
        /// Seconds before collected keys are actually added to the resources model, so the key
        /// total changes roughly as the effect lands.
        /// </summary>
        private const float COLLECT_GRADUAL_CHANGE_DELAY = 1.5f;
        /// <summary>
        /// The pause each resource step waits before the sequence moves on to the next one.
        /// </summary>
        private const float COLLECT_ANIMATION_DELAY = 0.6f;
        /// <summary>
        /// Caps only the number of effect icons; for example, 250 gems spawns 10 icons but still
        /// credits all 250.
        /// </summary>
        private const int MAXIMUM_VISUAL_RESOURCE_AMOUNT = 10;

        public abstract BaseTrialPrizeCollectView PrizeCollectMediatedView { get; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IBackManager BackManager { get; private set; }
        
        [Inject]
        public ShopResourceBoughtSignal ShopResourceBoughtSignal { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        protected IPromise SpawnMultiplePrizeFX(TrialPrize prize)
        {
            // A null prize resolves at once, with no effects and nothing credited.
            if (prize == null)
                return Promise.Resolved();

            // Each step starts only after the previous promise resolves; zero amounts resolve
            // immediately and add no delay, and the theme effect counts as 1 when ThemeId is set.
            return Promise.Sequence(
                () => SpawnSinglePrizeFX(prize.Resource.Keys, ResourceType.Keys),
                () => SpawnSinglePrizeFX(prize.Resource.Energy, ResourceType.Energy),
                () => SpawnSinglePrizeFX(prize.Resource.PremiumCurrency, ResourceType.Gems),
                () => SpawnSinglePrizeFX(prize.ThemeId != null ? 1 : 0, ResourceType.Theme),
                () => CollectTheme(prize.ThemeId));
        }

        protected IPromise SpawnSinglePrizeFX(long resourceAmount, ResourceType resourceType)
        {
            // Zero or negative amounts skip the effect, the sound and the crediting.
            if (resourceAmount <= 0)
                return Promise.Resolved();

            ShopResourceBoughtSignalContext resourceContext = new ShopResourceBoughtSignalContext
            {
                ResourceVisualAmount = Math.Min(resourceAmount, MAXIMUM_VISUAL_RESOURCE_AMOUNT),
                WorldPosition = PrizeCollectMediatedView.GetSFXPositionByType(resourceType),
                Type = resourceType
            };

            ShopResourceBoughtSignal.Dispatch(resourceContext);

            // Crediting starts alongside the effect dispatch, and the returned delay is what holds
            // back the next sequence step.
            SetResourceByType(resourceAmount, resourceType);

            return DelayedDispatcher.DelayedPromise(COLLECT_ANIMATION_DELAY);
        }

        protected TrialPrize GetPrizeByPosition(LeaderboardPositionPrize<GiftingValuablesType> prizeTier, byte? prizeThemeId)
        {
            // A missing tier or an empty gift list means no prize.
            if (prizeTier == null || prizeTier.GiftValuablesAmount.IsNullOrEmpty())
                return null;

            var gifts = prizeTier.GiftValuablesAmount;

            // SingleOrDefault throws if a tier lists the same valuable type twice, so each type
            // may appear at most once.
            ValuableGift<GiftingValuablesType> keysGift = gifts.SingleOrDefault(gift => gift.Valuable == GiftingValuablesType.Keys);
            ValuableGift<GiftingValuablesType> premiumCurrencyGift = gifts.SingleOrDefault(gift => gift.Valuable == GiftingValuablesType.Premium);
            ValuableGift<GiftingValuablesType> energyGift = gifts.SingleOrDefault(gift => gift.Valuable == GiftingValuablesType.Energy);
            ValuableGift<GiftingValuablesType> themeGift = gifts.SingleOrDefault(gift => gift.Valuable == GiftingValuablesType.Theme);

            // A missing gift counts as 0; premium and energy amounts are narrowed to int, keys are
            // not.
            BKResource resource = new BKResource
            {
                Keys = keysGift != null ? keysGift.Amount : 0,
                PremiumCurrency = premiumCurrencyGift != null ? (int)premiumCurrencyGift.Amount : 0,
                Energy = energyGift != null ? (int)energyGift.Amount : 0
            };

            // The theme id comes from the caller and is used only when the tier contains a Theme
            // gift; that gift's amount is ignored.
            byte? themeId = themeGift != null ? prizeThemeId : null;

            // For example, a tier with only a Theme gift and a null prizeThemeId gives a zero
            // resource and no theme, so the result is null.
            if (resource.IsZero && !themeId.HasValue)
                return null;

            return new TrialPrize(resource, themeId);
        }

        protected void ReportPrizeCollect(IPlayerTrialService trialService, TrialTypes trialType)
        {
            var player = trialService.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId);
            // Players not found on the leaderboard send no claim event.
            if (player == null)
            {
                return;
            }

            var prize = trialService.GetPrizeByPosition(player.Position);
            if (prize == null || prize.GiftValuablesAmount.IsNullOrEmpty())
            {
                return;
            }

            //Prize collect event
            var valuables = prize.GiftValuablesAmount.ToDictionary(gift => gift.Valuable, gift => (long)gift.Amount);

            // The tournament score is narrowed to int, and empty tier names or leaderboard IDs are
            // sent as null rather than empty strings.
            var prizeCollectEvent = new BKAnalyticsEventTournamentClaim(player.Position, (int)(player.TournamentScore), valuables, trialService.TrialId, trialType)
            {
                PreviousTournamentTier = prize.Name.IsNullOrEmpty() ? null : prize.Name,
                PreviousTournamentLeaderBoardID = trialService.LeaderboardId.IsNullOrEmpty() ? null : trialService.LeaderboardId
            };

            BKAnalyticsManager.SendSessionEvent(prizeCollectEvent);
        }

        /// <summary>
        /// Plays a sound for each type. Keys are credited after COLLECT_GRADUAL_CHANGE_DELAY,
        /// energy and gems at once through the setters that take a long, and a theme only gets its
        /// sound here.
        /// </summary>
        private void SetResourceByType(long resourceAmount, ResourceType resourceType)
        {
            BKResource resourceToModify = new BKResource();

            switch (resourceType)
            {
                case ResourceType.Keys:
                    SFXManager.Play("StepOnCarrots");
                    resourceToModify.Keys = resourceAmount;
                    DelayedModifyResources(resourceToModify); //We call this to change the resources to visually show the picked collectible
                    break;
                case ResourceType.Energy:
                    SFXManager.Play("StepOnCard");
                    resourceToModify.SetLongEnergySafe(resourceAmount);
                    ResourcesModel.ModifyResources(resourceToModify);
                    break;
                case ResourceType.Gems:
                    SFXManager.Play("StepOnCash");
                    resourceToModify.SetLongPremiumSafe(resourceAmount);
                    ResourcesModel.ModifyResources(resourceToModify);
                    break;
                case ResourceType.Theme:
                    SFXManager.Play("StepOnCarrots");
                    //we will collect the theme after the animation of the prize
                    break;
            }
        }

        private void DelayedModifyResources(BKResource resources)
        {
            DelayedDispatcher.Dispatch(() => { ResourcesModel.ModifyResources(resources); },
                COLLECT_GRADUAL_CHANGE_DELAY);
        }

        /// <summary>
        /// Returns an already-resolved promise so the unlock fits as the last step of the prize
        /// sequence.
        /// </summary>
        private IPromise CollectTheme(byte? themeId)
        {
            if (themeId != null)
                InventoryModel.UnlockTheme((byte)themeId, false);

            return Promise.Resolved();
        }
    }
}
