/*
 * Listens for resource indications and, for keys with particles requested, borrows a named emitter
 * effect. It emits a number of particles proportional to the amount at the given world position,
 * and gives the effect back when its particles finish.
 */
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.ResourcesIndication;
using UnityEngine;

namespace BoardKings.Effects
{
    public class ResourceEffectService : IResourceEffectService
    {
        #region Constants
        
        /// <summary>
        /// E.g. 500 keys emit 25 particles.
        /// </summary>
        private const float COIN_PARTICLES_EMITTED_PER_COIN = 0.05f;

        #endregion

        #region Inject

        [Inject] public IResourcesIndicationService ResourcesIndicationService { get; private set; }

        [Inject] public IEffectManager EffectManager { get; private set; }

        #endregion

        [PostConstruct]
        public void OnInitialize()
        {
            // Runs after injection, so the indication service is already set.
            ResourcesIndicationService.IndicateResourceSignal.AddListener(OnResourceChanged);
        }

        private void OnResourceChanged(ResourceIndicationContext context)
        {
            if (!context.ShowParticles || context.ResourceType != ResourceType.Keys)
            {
                return;
            }

            ShowCoinEffect(context);
        }

        private void ShowCoinEffect(ResourceIndicationContext context)
        {
            // The int cast truncates, so amounts under 20 emit no particles.
            var carrotsToEmit = (int)(context.ResourceAmount * COIN_PARTICLES_EMITTED_PER_COIN);

            var effect = EffectManager.BorrowEffect<BasicEmitterEffect>("CarrotExplosionEffect");
            effect.Emit(carrotsToEmit, context.WorldPosition, Quaternion.identity);
            // The effect is returned only through this handler.
            effect.OnParticlesFinish += () => EffectManager.ReturnBorrowedEffect(effect);
        }
    }
}
