/*
 * Pooled effect that emits a burst of particles at a position and raises a finish event once no
 * particles are left. Initialize activates the particle system. CleanUp deactivates it, resets the
 * transform and drops listeners, so a reused instance carries nothing over. Update checks each
 * frame while playing.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Effects
{
    public class BasicEmitterEffect : MonoBehaviour, IEffect
    {
        [SerializeField]
        private ParticleSystem _particleSystem;

        public event Action OnParticlesFinish;

        public bool IsPlaying { get; private set; }

        public void Emit(int particleAmount, Vector3 worldPosition, Quaternion rotation)
        {
            transform.position = worldPosition;
            transform.rotation = rotation;
            _particleSystem.Emit(particleAmount);

            IsPlaying = true;
        }

        public void CleanUp()
        {
            // Clears handlers so the next borrower doesn't receive the previous listeners.
            OnParticlesFinish = null;
            _particleSystem.gameObject.SetActive(false);
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
            IsPlaying = false;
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

            if (_particleSystem.particleCount == 0)
            {
                // Waits while the first collision sub-emitter still has particles. Example: a
                // burst of 10 dies and its collisions spawn 3, so finish comes only when those 3
                // are gone too.
                if (_particleSystem.subEmitters.collision0 != null)
                {
                    if (_particleSystem.subEmitters.collision0.particleCount > 0)
                    {
                        return;
                    }
                }

                IsPlaying = false;
                OnParticlesFinish.SafeInvoke();
                // Handlers fire once per emit and are then cleared.
                OnParticlesFinish = null;
            }
        }
    }
}
