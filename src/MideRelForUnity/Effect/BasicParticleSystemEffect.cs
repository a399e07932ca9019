/*
 * Pooled effect that plays a particle system at a position and raises a finish event once it and
 * all observed systems have stopped playing. It uses the same Initialize, CleanUp and per-frame
 * check pattern as the emitter effect.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Effects
{
    public class BasicParticleSystemEffect : MonoBehaviour, IEffect
    {
        [SerializeField]
        private ParticleSystem _particleSystem;
        /// <summary>
        /// Extra systems whose playing state delays the finish event.
        /// </summary>
        [SerializeField]
        private ParticleSystem[] _observerdParticleSystems;

        public event Action OnParticlesFinish;

        public bool IsPlaying { get; private set; }

        public void Play(Vector3 worldPosition, Quaternion rotation)
        {
            transform.position = worldPosition;
            transform.rotation = rotation;
            _particleSystem.Play();

            IsPlaying = true;
        }

        public void CleanUp()
        {
            _particleSystem.gameObject.SetActive(false);
            IsPlaying = false;
            OnParticlesFinish = null;
        }

        public void Initialize()
        {
            _particleSystem.gameObject.SetActive(true);
        }

        public GameObject GameObject { get { return gameObject; } }

        private void Update()
        {
            if (!IsPlaying)
            {
                return;
            }

            var isPlaying = _particleSystem.isPlaying;
            foreach (var obseredParticleSystem in _observerdParticleSystems)
            {
                // Any one system still playing keeps the effect alive. Example: main stopped with
                // one observed system playing gives true, so no finish yet.
                isPlaying = isPlaying || obseredParticleSystem.isPlaying;
            }

            if (!isPlaying)
            {
                IsPlaying = false;
                OnParticlesFinish.SafeInvoke();
                // Handlers fire once per play and are then cleared.
                OnParticlesFinish = null;
            }
        }
    }
}
