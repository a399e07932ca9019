/*
 * Plays a story-teller reward at the story teller's location and releases the resources model's
 * visual lock once the display is finished. RetainedExecute looks up the location and passes the
 * injected prize to ProduceReward. A zero prize only clears the lock. Any other prize schedules
 * two things on the delayed dispatcher. The first is a scaled indication that stays in place. The
 * second, after a longer wait, is a silent indication together with a visual model update, and
 * that update is itself dispatched a further 2.25 later.
 */
using BoardKings.Economy;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Services;
using BoardKings.Types;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.StrangeIOC;
using JetBrains.Annotations;
using UnityEngine;

namespace BoardKings.GUI.StickerBook.Signals
{
    public class GainRewardFromStoryTellerCommand : ParameterSendingCommand
    {
        /// <summary>
        /// Delay before the scaled, in-place indication is dispatched.
        /// </summary>
        private const float A_TO_B_INTER_TIME = 1f;
        /// <summary>
        /// Extra delay, added inside NotifyResourceUpdate, before the model's visual values change.
        /// </summary>
        private const float A_TO_B_DELAY_TIME = 2.25f;
        /// <summary>
        /// Scale applied to the in-place indication only.
        /// </summary>
        private const float INDICATE_SCALE = 1.5f;


        [Inject]
        [UsedImplicitly]
        public BKResource GainedResources { get; private set; }
        
        [Inject] 
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }
        
        [Inject]
        public IBKLocatorService BKLocatorService { get; private set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }
        
        public override void RetainedExecute()
        {
            var prizeAnchor = BKLocatorService.GetLocation(BKLocationType.StoryTeller);
            ProduceReward(prizeAnchor, GainedResources);
            
        }

        private void ProduceReward(Vector3 anchor, BKResource prize)
        {
            // With nothing to show, no dispatch will ever clear the lock, so it is cleared here
            // directly.
            if (prize.IsZero)
            {
                ResourcesModel.LockVisualUpdate = false;
                return;
            }

            ShowRewardFromStoryTeller(anchor, prize);

        }
        
        private void ShowRewardFromStoryTeller(Vector3 anchor, BKResource prize)
        {
            var rewardAnchor = anchor;

            // The base delay of 1 grows by one for each resource kind that is positive. For
            // example, keys and energy but no premium currency give 3, so the visual update runs 3
            // + 2.25 = 5.25 after this call.
            var maxPositionDelayTime = 1f;
            if (prize.Keys > 0)
            {
                maxPositionDelayTime++;
            }

            if (prize.PremiumCurrency > 0)
            {
                maxPositionDelayTime++;
            }
            
            if (prize.Energy > 0)
            {
                maxPositionDelayTime++;
            }
            
            
            // Silent indication at the anchor, paired with the delayed visual update. It always
            // runs through the delta path, because deltaUpdate is passed as true.
            DelayedDispatcher.Dispatch(
                () =>
                {
                    NotifyResourceUpdate(prize, true);
                    ResourcesIndicationService.IndicateResources(prize, new ResourceIndicationContext()
                    {
                        WorldPosition = rewardAnchor,
                        ShowIndication = false,
                    });
                }, maxPositionDelayTime);
            // Scaled indication that does not fly to the UI. Its delay of 1 is never longer than
            // maxPositionDelayTime, so it is never scheduled after the silent pass.
            DelayedDispatcher.Dispatch(
                () =>
                {
                    ResourcesIndicationService.IndicateResources(prize, new ResourceIndicationContext()
                    {
                        WorldPosition = rewardAnchor,
                        AnimateToUI = false,
                        ShowIndication = true,
                        Scale = INDICATE_SCALE
                    });
    
                }, A_TO_B_INTER_TIME);
        }
        
        /// <summary>
        /// Clears the visual lock and then applies either the prize as a delta or a full visual
        /// refresh, all 2.25 after being called. Subclasses may override it.
        /// </summary>
        protected virtual void NotifyResourceUpdate(BKResource prize, bool deltaUpdate = false)
        {
            DelayedDispatcher.Dispatch(
                () =>
                {
                    ResourcesModel.LockVisualUpdate = false;
                    if (deltaUpdate)
                    {
                        ResourcesModel.ModifyResourcesVisualDelta(prize);
                    }
                    else
                    {
                        ResourcesModel.ModifyResourcesVisualy();
                    }

                }, A_TO_B_DELAY_TIME);
        }
    }
}
