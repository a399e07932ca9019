/*
 * Connects the display manager to the platformer world view. On registration it offers itself as
 * the platformer displayer. Initialize stores the view model and passes it, with the injected
 * mission services, to the view. StartAttack and StartWalking need Initialize first, because they
 * read that stored model. Each applies the progress to the model at once, then returns the view's
 * animation promise.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using BoardKings.Audio.SFX;
using BoardKings.Economy;
using RSG;
using BoardKings.Utils.StrangeIOC;
using BoardKings.Game.DisplayManager;
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Service;
using MideRel.Extensions;


namespace BoardKings.Platformer
{
public class PlatformerWorldMediator : BaseMediator<PlatformerWorldView>, IPlatformerDisplayer
    {

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IMissionStateModel MissionStateModel { get; private set; }

        [Inject]
        public IMissionQuestService MissionQuestService { get; private set; }

        private IPlatformerViewModel _viewModel;

        public override void OnRegister()
        {
            DisplayManager.RegisterDisplayer<IPlatformerDisplayer>(this);
        }

        public RenderTexture RenderTexture => MediatedView.RenderTexture;

        public void Initialize(IPlatformerViewModel viewModel, PlatformerBundle platformerBundle, ISFXManager sfxManager)
        {
            this._viewModel = viewModel;
            this.MediatedView.Initialize(viewModel, platformerBundle, MissionQuestService, MissionStateModel, sfxManager);
        }

        public IPromise StartAttack(MissionQuestProgressData data)
        {
            // The model's HP drops before the attack animation plays, so the new value is visible
            // while the promise is still pending.
            this._viewModel.BossCurrentHP -= data.Progress;
            return this.MediatedView.Attack(data.Progress, data.Slot.Type);
        }

        public IPromise StartMilestoneWonAction(BKResource resources)
        {
            return null;
        }

        public IPromise StartWalking(MissionQuestProgressData data)
        {
            MissionRewardType rewardType;
            long rewardAmount;
            this.GetMissionRewardTypeAndAmount(data, out rewardType, out rewardAmount);

            // The tile position moves forward by the whole step count before the jump animation
            // finishes.
            this._viewModel.CurrentTilePosition += data.Progress;

            return this.MediatedView.Jump(data.Progress, rewardType, rewardAmount);
        }

        public void UnloadWorld()
        {
            this.MediatedView.UnloadPlatformerWorld();
        }

        /// <summary>
        /// Picks one reward, and the first matching branch wins. Mission energy is chosen whenever
        /// it has a value, even zero. For example, no mission energy, zero keys and 5 premium
        /// currency gives Gem with amount 5. When nothing matches, the result is Empty with amount
        /// 0.
        /// </summary>
        private void GetMissionRewardTypeAndAmount(MissionQuestProgressData data, out MissionRewardType rewardType, out long rewardAmount)
        {
            if (data.GainedMissionEnergy.HasValue)
            {
                rewardType = MissionRewardType.MissionEnergy;
                rewardAmount = data.GainedMissionEnergy.Value;
            }
            else if (data.GainedPathTileResources.Keys > 0)
            {
                rewardType = MissionRewardType.Coin;
                rewardAmount = data.GainedPathTileResources.Keys;
            }
            else if (data.GainedPathTileResources.PremiumCurrency > 0)
            {
                rewardType = MissionRewardType.Gem;
                rewardAmount = data.GainedPathTileResources.PremiumCurrency;
            }
            else if (data.GainedPathTileResources.Energy > 0)
            {
                rewardType = MissionRewardType.Roll;
                rewardAmount = data.GainedPathTileResources.Energy;
            }
            else
            {
                rewardType = MissionRewardType.Empty;
                rewardAmount = 0;
            }
        }
    }
}
