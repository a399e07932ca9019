/*
 * Plays the celebration for an occupy drop mini-game. When the mediated view raises its mini-game
 * event, two pooled particle effects are borrowed and played at this mediator's position, along
 * with the occupy sound. The listener is attached after the base registration and detached before
 * the base removal, so the handler only runs while the mediator is registered. Each borrowed
 * effect is handed back to the effect manager once its particles finish.
 */
using BoardKings.Effects;
using BoardKings.MiniGames.BaseDropMiniGame;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Audio.SFX;
using UnityEngine;

namespace BoardKings.MiniGames.Occupy
{
    public class MiniGameOccupyMediator : BaseDropMiniGameMediator
    {
        #region Dependency Injection - Strange IoC

        [Inject]
        public IEffectManager EffectManager { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public MiniGameOccupyView MediatedMiniGameOccupyView { get; private set; }

        /// <summary>
        /// Hands the base drop mini-game mediator the injected occupy view, so the base logic works
        /// on the same instance this mediator listens to.
        /// </summary>
        protected override BaseDropMiniGameView MediatedMiniGameView { get { return MediatedMiniGameOccupyView; } }

        #endregion

        public override void OnRegister()
        {
            base.OnRegister();

            MediatedMiniGameOccupyView.MiniGameEvent.AddListener(PlayOccupyFx);

        }

        public override void OnRemove()
        {
            MediatedMiniGameOccupyView.MiniGameEvent.RemoveListener(PlayOccupyFx);

            base.OnRemove();
        }

        private void PlayOccupyFx()
        {
            PlaySpeedLinesExplosion();
            PlayFireworksFx();

            SFXManager.Play("OccupyBuilding", false);
        }

        private void PlaySpeedLinesExplosion()
        {
            var effect = EffectManager.BorrowEffect<BasicParticleSystemEffect>("SpeedLinesExplosion");
            effect.Play(transform.position, Quaternion.identity);

            // The closure captures this borrow, so each effect goes back to the pool only when its
            // own particles finish.
            effect.OnParticlesFinish += () => EffectManager.ReturnBorrowedEffect(effect);
        }

        private void PlayFireworksFx()
        {
            var effect = EffectManager.BorrowEffect<BasicParticleSystemEffect>("Fireworks");
            effect.Play(transform.position, Quaternion.identity);

            effect.OnParticlesFinish += () => EffectManager.ReturnBorrowedEffect(effect);
        }
    }
}
