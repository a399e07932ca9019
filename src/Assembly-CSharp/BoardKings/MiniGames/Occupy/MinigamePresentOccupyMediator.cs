/*
 * Mediator for the present-box occupy mini-game. The base drop mini-game mediator runs the game
 * through MediatedMiniGameView. This class adds two particle effects and a sound whenever the view
 * raises MiniGameEvent.
 */
using BoardKings.MiniGames.BaseDropMiniGame;
using BoardKings.Effects;
using BoardKings.Audio.SFX;
using UnityEngine;
namespace BoardKings.MiniGames.Occupy
{
    public class MinigamePresentOccupyMediator : BaseDropMiniGameMediator
    {
        [Inject]
        public IEffectManager EffectManager { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public MinigamePresentOccupyView MediatedMiniGameOccupyView { get; private set; }

        /// <summary>
        /// The base class reaches the view through this property, so it gets the occupy-specific
        /// view.
        /// </summary>
        protected override BaseDropMiniGameView MediatedMiniGameView => MediatedMiniGameOccupyView;

        public override void OnRegister()
        {
            base.OnRegister();
            // Subscribed after the base registers; OnRemove unsubscribes before the base is
            // removed, in reverse order.
            MediatedMiniGameOccupyView.MiniGameEvent.AddListener(PlayOccupyFx);
        }

        public override void OnRemove()
        {
            MediatedMiniGameOccupyView.MiniGameEvent.RemoveListener(PlayOccupyFx);
            base.OnRemove();
        }
        
        /// <summary>
        /// Both effects play at this mediator's position, followed by the "OccupyBuilding" sound.
        /// </summary>
        private void PlayOccupyFx()
        {
            PlaySpeedLinesExplosion();
            PlayFireworksFx();
            SFXManager.Play("OccupyBuilding");
        }

        private void PlaySpeedLinesExplosion()
        {
            var speedLinesExplosion = EffectManager.GetEffect<BasicParticleSystemEffect>("SpeedLinesExplosion");
            speedLinesExplosion.Play(this.transform.position, Quaternion.identity);
            // Each effect instance disposes itself once its particles finish.
            speedLinesExplosion.OnParticlesFinish += speedLinesExplosion.Dispose;
        }

        private void PlayFireworksFx()
        {
            var fireworksEffect = EffectManager.GetEffect<BasicParticleSystemEffect>("FireworksEffect");
            fireworksEffect.Play(this.transform.position, Quaternion.identity);
            fireworksEffect.OnParticlesFinish += fireworksEffect.Dispose;
        }
    }
}
