/*
 * Plays the bonus perks a layout transition level-up earned. On open it stores the transition
 * context. It then compares the server's energy settings and multiplier unlock level with the
 * pre-transition data and plays one card per gain in sequence. It finishes with the view's
 * shrink-out animation. OnPerkSequenceFinished always runs last, on every path, and resolves the
 * context's callback promise, so the transition waiting on it can continue.
 */
using RSG;
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.LayoutTransition.Signals;
using BoardKings.LevelUp;
using BoardKings.LevelUp.Communication;
using BoardKings.LevelUp.Commands;
using BoardKings.Multipliers;
using BoardKings.Player;
using BoardKings.Progression;
using BoardKings.Services;
using BoardKings.Utils.StrangeIOC;
using BoardKings.Audio.SFX;
using BoardKings.Board;
using BoardKings.Music;
using BoardKings.MiniGames.EngageButton;
using BoardKings.Types;
using Utils.GUI;
using MideRel.Extensions;
using BoardKings.GUI.LevelUp.Signals;

namespace BoardKings.GUI.LevelUp
{
    public class LayoutLevelUpRewardPanelMediator : BaseMediator<LayoutLevelUpRewardPanelView>
    {
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IMultiplierService MultiplierService { get; private set; }

        [Inject]
        public IProgressionService ProgressionService { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        /// <summary>
        /// Set in OnOpen before PreparePerks runs, and read in OnPerkSequenceFinished to resolve
        /// the callback promise.
        /// </summary>
        private TransitionLevelUpSignalContext _signalContext;

        public override void OnRegister()
        {
            base.OnRegister();

            MediatedView.OpenSignal.AddListener(OnOpen);

            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            MediatedView.OpenSignal.RemoveListener(OnOpen);
        }

        void OnOpen(TransitionLevelUpSignalContext signalContext)
        {
            // A null context means the view was opened with some other context type (see the
            // view's Open cast), so nothing is shown and no promise is resolved.
            if(signalContext == null)
            {
                return;
            }

            _signalContext = signalContext;

            PreparePerks(signalContext.serverResponseLayoutTransition, signalContext.PreTransitionLevelUpData);
        }

        private void PreparePerks(Layouts.ServerResponseLayoutTransition serverResponse, LayoutTransition.Data.PreTransitionLevelUpData preTransitionLevelUpData)
        {
            var completionHandler = new Action(OnPerkSequenceFinished);
            // With perks turned off, the panel is never initialized and the flow goes straight to
            // finishing, so the callback promise still resolves.
            if (!PlayerModel.ShowPerksAfterLevelUp)
            {
                completionHandler.SafeInvoke();
                return;
            }

            // Order matters: a multiplier unlock, then a rolls-capacity gain, then a regeneration
            // gain. Cards play in this order.
            var perksToAnimate = new List<ExtraPerkDataWrapper>();

            var nextMultiplier = MultiplierService.NextMultiplierToUnlock;
            // Only the single next locked multiplier is checked, and only if its unlock level
            // equals the level the server reports.
            if (nextMultiplier != null && nextMultiplier.UnlockLevel == serverResponse.PLevel)
            {
                var data = new ExtraPerkDataWrapper()
                {
                    Amount = nextMultiplier.Multiplier,
                    PerkType = UpgradePerkType.MultiplierUnlock,
                    BackgroundColor = nextMultiplier.Color,
                    WhatFormat = nextMultiplier.Title
                };
                perksToAnimate.Add(data);
            }

            // Gain in full-energy base across the transition. For example, previous 50 and current
            // 60 give 10, which becomes the card's Amount. Zero or a drop adds no card.
            var diffBase = serverResponse.CurrentEnergySettings.FullEnergyBase - preTransitionLevelUpData.PrevEnergySettings.FullEnergyBase;
            if (diffBase > 0)
            {
                var data = new ExtraPerkDataWrapper()
                {
                    Amount = diffBase,
                    PerkType = UpgradePerkType.IncreaseRollsCapacity,
                    BackgroundColor = null
                };
                perksToAnimate.Add(data);
            }

            var diffRegen = serverResponse.CurrentEnergySettings.EnergyRefillAmount - preTransitionLevelUpData.PrevEnergySettings.EnergyRefillAmount;
            if (diffRegen > 0)
            {
                var data = new ExtraPerkDataWrapper()
                {
                    Amount = diffRegen,
                    PerkType = UpgradePerkType.IncreasedRollsRegeneration,
                    BackgroundColor = null
                };
                perksToAnimate.Add(data);
            }

            // No gains means no panel. The view is initialized only below, so it never shows
            // empty.
            if (perksToAnimate.IsNullOrEmpty())
            {
                completionHandler.SafeInvoke();
                return;
            }

            MediatedView.Initialize();

            var funcList = new List<Func<IPromise>>();
            var perkCount = perksToAnimate.Count;
            for (var i = 0; i < perkCount; i++)
            {
                // Every card except the last is minimized after it appears. For 3 perks this gives
                // true, true, false, so the last card stays in place for the closing animation.
                var shouldMinimize = i < perkCount - 1;
                // Wrapping each call in a factory delays it: Promise.Sequence starts each
                // animation only after the previous promise resolves.
                funcList.Add(PrepExtraPerkAnimation(perksToAnimate[i], shouldMinimize));
            }

            Promise.Sequence(funcList).Done(() =>
            {
                // The panel scales out and fades before the view is closed and the callback
                // promise is resolved.
                MediatedView.BeforeCloseSequence().Done(() =>
                {
                    completionHandler.SafeInvoke();
                });
            });
        }

        private Func<IPromise> PrepExtraPerkAnimation(ExtraPerkDataWrapper perk, bool shouldMinimize = false)
        {
            return () =>
            {
                return MediatedView.PlayExtraPerkAnimation(perk, shouldMinimize);
            };
        }

        void OnPerkSequenceFinished()
        {
            // Clearing UpgradePerkPopupData marks the pending perk popup as handled.
            MediatedView.Close(null);
            ProgressionService.UpgradePerkPopupData = null;

            _signalContext.CallbackPromise.Resolve();
        }
    }
}
