/*
 * Mediates the mayor bunny actor. It hides the mayor's quest whenever the layout quest is enabled.
 * It also watches the view's idle animation starts, so entering the SpeechIdle state dispatches
 * MayorSpeechStartedSignal with the bunny's world position.
 */
using BoardKings.Layouts;
using BoardKings.Player;
using BoardKings.QuestBunnies;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.DependencyBunnies
{
    public class MayorDependencyBunnyMediator : BaseActorBunnyMediator
    {
        [Inject]
        public ILayoutQuestService LayoutQuestService { get; private set; }
        
        [Inject]
        public MayorDependencyBunnyView MayorDependencyBunnyView { get; private set; }
        [Inject]
        public Signals.MayorSpeechStartedSignal MayorSpeechStartedSignal { get; private set; }
        
        public override BaseActorBunnyView DependencyBunnyMediatedView => MayorDependencyBunnyView;
        
        /// <summary>
        /// Hash of the SpeechIdle state name, compared with the hash each idle animation start
        /// reports.
        /// </summary>
        private readonly int MAYOR_SPEECH_ANIMATION_HASH = Animator.StringToHash("SpeechIdle");

        public override void OnRegister()
        {
            DependencyBunnyMediatedView.IdleAnimationBeganPlaying.AddListener(OnIdleAnimationPlaying);
            base.OnRegister();
        }
        
        public override void OnRemove()
        {
            DependencyBunnyMediatedView.IdleAnimationBeganPlaying.RemoveListener(OnIdleAnimationPlaying);
            base.OnRemove();
        }

        protected override bool ShouldShowQuest()
        {
           // Both the base rule and a disabled layout quest are needed; while a layout quest is
           // on, the mayor shows no quest.
           return base.ShouldShowQuest() && LayoutQuestService.LayoutQuestEnabled == false;
        }

        private void OnIdleAnimationPlaying(int animationHash)
        {
            if (animationHash == MAYOR_SPEECH_ANIMATION_HASH)
            {
                MayorSpeechStartedSignal.Dispatch(MediatedView.BunnyTransform.position);
            }
        }
    }
}
