/*
 * Runs the town-hall level-up perk choice. OnOpen accepts one or two perks, switches to town-hall
 * music, hides the engage button, builds capacity-indicator numbers for each perk, and plays the
 * town-hall entry before the view. Selecting a perk sends its buy token to the server. On success,
 * the extra perks implied by the response are played in sequence. OnPerkSequenceFinished closes
 * the panel, passes the result on through UpgradePerkSelectedSignal, and restores local music.
 * _signalContext is shared between the open and selection flows, and _isSelecting blocks a second
 * selection until the callback promise settles.
 */
using System;
using System.Linq;
using BoardKings.Economy;
using BoardKings.LevelUp;
using BoardKings.LevelUp.Communication;
using BoardKings.EngageButton;
using BoardKings.MiniGames.EngageButton;
using BoardKings.Board;
using BoardKings.LevelUp.Commands;
using RSG;
using BoardKings.Audio.SFX;
using BoardKings.Progression;
using BoardKings.Game.Communication;
using BoardKings.LevelUp.Signals;
using BoardKings.Music;
using BoardKings.Music.Signals;
using MideRel.Extensions;
using BoardKings.Multipliers;
using System.Collections.Generic;
using BoardKings.Utils;
using BoardKings.Utils.StrangeIOC;
using BoardKings.Player;
using Utils.GUI;
using BoardKings.Types;
using BoardKings.Services;
using BoardKings.GUI.LevelUp.Signals;

namespace BoardKings.GUI.LevelUp
{
    public class LevelUpRewardPanelMediator : BaseMediator<LevelUpRewardPanelView>
    {
        [Inject]
        public ITownHallService TownHallService { get; private set; }

        [Inject]
        public IEngageButtonService EngageButtonService { get; set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IProgressionService ProgressionService { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public IBKEventService BKEventService { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [Inject]
        public LevelUpPanelOpenedSignal LevelUpPanelOpenedSignal { get; private set; }

        [Inject]
        public UpgradePerkSelectedSignal UpgradePerkSelectedSignal { get; private set; }

        [Inject]
        public LevelUpPanelClosedSignal LevelUpPanelClosedSignal { get; private set; }

        [Inject]
        public ChangeMusicSignal ChangeMusicSignal { get; private set; }

        [Inject]
        public IMultiplierService MultiplierService { get; private set; }

        [Inject]
        public IEnergyModel EnergyModel { get; private set; }

        /// <summary>
        /// Set in OnOpen only when the perk count is valid, and read by the whole selection flow.
        /// </summary>
        private LevelUpSignalContext _signalContext;
        /// <summary>
        /// Set when a selection starts and cleared only in the callback promise's Finally, so extra
        /// taps during the server call and animations are ignored.
        /// </summary>
        private bool _isSelecting;

        /// <summary>
        /// The same instance is pushed in OnOpen and popped in OnClose, so the pop matches the
        /// push.
        /// </summary>
        private InvisibleEngageButtonState _invisibleEngageButton = new InvisibleEngageButtonState();

        public override void OnRegister()
        {
            base.OnRegister();

            MediatedView.OpenSignal.AddListener(OnOpen);
            MediatedView.CloseSignal.AddListener(OnClose);
            MediatedView.PerkSelectedSignal.AddListener(OnPerkSelected);
            MediatedView.PrePerkSelectionSignal.AddListener(PlayClickSoundEffect);

            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            MediatedView.OpenSignal.RemoveListener(OnOpen);
            MediatedView.CloseSignal.RemoveListener(OnClose);
            MediatedView.PerkSelectedSignal.RemoveListener(OnPerkSelected);
            MediatedView.PrePerkSelectionSignal.RemoveListener(PlayClickSoundEffect);
        }

        void OnOpen(LevelUpSignalContext signalContext)
        {
            if(signalContext == null)
            {
                return;
            }

            // Only one or two perks can be shown. Any other count resolves the callback at once
            // and leaves _signalContext unchanged, so nothing waits on the panel.
            if(signalContext.PerksData.Perks.Count > 2 || signalContext.PerksData.Perks.Count == 0)
            {
                signalContext.CallbackPromise.Resolve();
                return;
            }

            ChangeMusicSignal.Dispatch(MusicType.TownHall);

            _signalContext = signalContext;

            EngageButtonService.EngageButtonPushStateSignal.Dispatch(_invisibleEngageButton);
            MediatedView.Initialize(GetWrappedPerkData(signalContext.PerksData));
            LevelUpPanelOpenedSignal.Dispatch();

            // The view's Play waits for the town-hall entry sequence, so the perk choice appears
            // only after that camera step.
            TownHallService.PlayTownhallEnteringSequence().Then(() =>
            {
                MediatedView.Play();
            });
        }

        private List<PerkDataWrapper> GetWrappedPerkData(UpgradePerkPopupData perksData)
        {
            return perksData.Perks.Select((perk)=>
            {
                return new PerkDataWrapper(perk)
                {
                    CapacityIndicatorParameters = GetCapacityIndicatorParameters(perk)
                };
            }).ToList();
        }

        /// <summary>
        /// Gives before and after numbers for the capacity bar. For example, CopCapacity 3 and
        /// Amount 2 give OldCapacity 3 and NewCapacity 5.
        /// </summary>
        private CapacityIndicatorParameters GetCapacityIndicatorParameters(PerkData perkData)
        {
            // The amount is converted once and used by all three capacity types.
            var additionCount = perkData.Amount.SafeConvertToInt();
            switch (perkData.PerkType)
            {
                case UpgradePerkType.IncreaseCopCapacity:
                    return new CapacityIndicatorParameters()
                    {
                        OldCapacity = BoardModel.CopCapacity,
                        NewCapacity = BoardModel.CopCapacity + additionCount
                    };

                case UpgradePerkType.IncreaseThGemsCapacity:
                    return new CapacityIndicatorParameters()
                    {
                        OldCapacity = BoardModel.TownhallGemCapacity,
                        NewCapacity = BoardModel.TownhallGemCapacity + additionCount
                    };

                case UpgradePerkType.IncreaseRollsCapacity:
                    // Rolls capacity also passes the current energy, so the indicator can show the
                    // fill level against both limits.
                    return new CapacityIndicatorParameters()
                    {
                        CurrentAmount = ResourcesModel.Energy,
                        OldCapacity = PlayerModel.MaxEnergy,
                        NewCapacity = PlayerModel.MaxEnergy + additionCount
                    };
            }

            // Perk types without a capacity bar get default parameters.
            return new CapacityIndicatorParameters();
        }

        void OnClose()
        {
            EngageButtonService.EngageButtonPopStateSignal.Dispatch(_invisibleEngageButton);
        }

        void OnPerkSelected(PerkData selectedPerk)
        {
            if(_isSelecting)
            {
                return;
            }

            _isSelecting = true;
            ServerResponseSelectUpgradePerk responsePerk = null;
            // responsePerk is captured outside the lambdas, so Catch can tell a failed server call
            // (still null) from an exception thrown later in HandleSelectedPerkResponse (already
            // set).
            GameServerMediatorService.SelectUpgradePerk(selectedPerk.BuyToken)
                                     .Then(response =>
                                     {
                                         responsePerk = response;
                                         HandleSelectedPerkResponse(responsePerk, selectedPerk);
                                     })
                                     .Catch(ex =>
                                     {
                                         // With no response there is no UpgradePerkSelectedSignal
                                         // to take the callback promise, so it is resolved here.
                                         // That happens after OnPerkSequenceFinished has attached
                                         // its Finally, so _isSelecting is reset. With a response,
                                         // the promise has already been handed on through the
                                         // signal.
                                         OnPerkSequenceFinished(responsePerk, selectedPerk);
                                         if (responsePerk == null)
                                         {
                                             _signalContext.CallbackPromise.Resolve();
                                         }
                                     });
        }

        private void HandleSelectedPerkResponse(ServerResponseSelectUpgradePerk responsePerk, PerkData selectedPerk)
        {
            var completionHandler = new Action(() =>
            {
                OnPerkSequenceFinished(responsePerk, selectedPerk);
            });

            // With perks turned off, the selection still completes, and the chosen perk is
            // dispatched with no extra animation.
            if (!PlayerModel.ShowPerksAfterLevelUp)
            {
                completionHandler.SafeInvoke();
                return;
            }

            var perksToAnimate = new List<ExtraPerkDataWrapper>();

            var nextMultiplier = MultiplierService.NextMultiplierToUnlock;
            if(nextMultiplier != null && nextMultiplier.UnlockLevel == responsePerk.PLevel)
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

            // The gain is measured against EnergyModel's settings at the moment the response
            // arrives. For example, 50 in the model and 55 in the response give a capacity card of
            // 5.
            var diffBase = responsePerk.CurrentEnergySettings.FullEnergyBase - EnergyModel.EnergySettings.FullEnergyBase;
            if(diffBase > 0)
            {
                var data = new ExtraPerkDataWrapper()
                {
                    Amount = diffBase,
                    PerkType = UpgradePerkType.IncreaseRollsCapacity,
                    BackgroundColor = null
                };
                perksToAnimate.Add(data);
            }

            var diffRegen = responsePerk.CurrentEnergySettings.EnergyRefillAmount - EnergyModel.EnergySettings.EnergyRefillAmount;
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

            // No extra gains means the flow finishes without touching the view's extra-perk
            // animation.
            if (perksToAnimate.IsNullOrEmpty())
            {
                completionHandler.SafeInvoke();
                return;
            }

            var funcList = new List<Func<IPromise>>();
            var perkCount = perksToAnimate.Count;
            for (var i = 0; i < perkCount; i++)
            {
                // Every card except the last is minimized, the same rule the layout-transition
                // mediator uses. Here, though, there is no BeforeCloseSequence before completion.
                var shouldMinimize = i < perkCount - 1;
                funcList.Add(PrepExtraPerkAnimation(perksToAnimate[i], selectedPerk, shouldMinimize));
            }

            Promise.Sequence(funcList).Done(() =>
            {
                completionHandler.SafeInvoke();
            });
        }

        private Func<IPromise> PrepExtraPerkAnimation(ExtraPerkDataWrapper perk, PerkData selectedPerk, bool shouldMinimize = false)
        {
            // The factory delays the view call until Promise.Sequence reaches this entry, so cards
            // do not start together.
            return () =>
            {
                return MediatedView.PlayExtraPerkAnimation(perk, selectedPerk, shouldMinimize);
            };
        }

        void OnPerkSequenceFinished(ServerResponseSelectUpgradePerk responsePerk, PerkData selectedPerk)
        {
            MediatedView.Close(null);
            ProgressionService.UpgradePerkPopupData = null;

            // The Finally is attached before the promise is passed on or resolved, so _isSelecting
            // is cleared and the exit event published whenever and wherever the callback settles.
            _signalContext.CallbackPromise.Finally(()=>
            {
                _isSelecting = false;

                BKEventService.PublishEvent(BKEventType.ExitTownhallUpgrade);
            });

            if (responsePerk != null)
            {
                // The match is by reference. With a single perk, otherPerk is null.
                var otherPerk = _signalContext.PerksData.Perks.FirstOrDefault(perk => perk != selectedPerk);

                // The callback promise is passed along here and not resolved in this mediator.
                // Whoever handles the signal decides when the level-up flow continues.
                UpgradePerkSelectedSignal.Dispatch(
                    new SelectUpgradePerkContext()
                    {
                        ParamServerResponseSelectPerk = responsePerk,
                        SelectedPerk = selectedPerk,
                        OtherPerk = otherPerk,
                        UpgradeData = _signalContext.UpgradeData,
                        CallbackPromise = _signalContext.CallbackPromise
                    });
            }

            ChangeMusicSignal.Dispatch(MusicType.Local);

            // Music and the town-hall sequence are restored on both the success and the failure
            // path.
            TownHallService.FinishSequence();

            LevelUpPanelClosedSignal.Dispatch();
        }

        void PlayClickSoundEffect()
        {
            // Runs on PrePerkSelectionSignal, so the tap sound plays before the selection is
            // handled and even if the selection is then ignored.
            SFXManager.Play("TapClick");
        }
    }
}
