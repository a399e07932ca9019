/*
 * Drives the piggy bank break visuals. Awake stores the coin explosion's authored bursts. Each
 * SetCarrotExplosionAndParticles call copies those bursts, scales every burst's min and max count
 * by a multiplier picked from the carrot amount type, writes them back and plays the break
 * animation. None and Small turn emission off on the three optional systems, while Medium and
 * Large turn it on. ResetBreakAnimation deactivates all five particle objects and stops and
 * disables the animator.
 */
using UnityEngine;

namespace BoardKings.MiniGames.PiggyBank
{
    public class MiniGamePiggyBankDebrisView : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// State name played on the debris animator, so it has to match a state in that animator's
        /// controller.
        /// </summary>
        private const string PIGGY_BANK_BREAK_ANIMATION_HIT = "Piggy_Break";

        #endregion

        #region Serialized

        /// <summary>
        /// This field has no initializer, so it stays 0 unless set in the inspector. With no
        /// override, a None result scales every coin burst down to zero particles.
        /// </summary>
        [SerializeField] private float _noCarrotAmountMultiplier;
        [SerializeField] private float _smallCarrotAmountMultiplier = 0.5f;
        [SerializeField] private float _mediumCarrotAmountMultiplier = 0.7f;
        [SerializeField] private float _largeCarrotAmountMultiplier = 1f;

        [SerializeField] private ParticleSystem _coinExplosionParticleSystem;
        [SerializeField] private ParticleSystem _fragmentsParticleSystem;
        [SerializeField] private ParticleSystem _speedLinesParticleSystem;
        [SerializeField] private ParticleSystem _leftGroundParticleSystem;
        [SerializeField] private ParticleSystem _rightGroundParticleSystem;

        [SerializeField] private Animator _debrisAnimator;

        #endregion

        #region Private

        /// <summary>
        /// Authored burst settings, captured once in Awake. Every call scales from these, so
        /// multipliers never build up across repeated plays.
        /// </summary>
        private ParticleSystem.Burst[] _originalBursts;

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            _originalBursts = new ParticleSystem.Burst[_coinExplosionParticleSystem.emission.burstCount];
            _coinExplosionParticleSystem.emission.GetBursts(_originalBursts);
        }

        #endregion

        public void SetCarrotExplosionAndParticles(CarrotAmountType carrotAmountType)
		{
		    var currentParticleBursts = DeepCopyBursts(_originalBursts);

		    var carrotAmountMultiplier = GetCarrotAmountMultiplierFromType(carrotAmountType);
		    
		    CheckForOptionalParticleSystems(carrotAmountType);
		    
		    for (var i = 0; i < currentParticleBursts.Length; i++)
		    {
		        // The short cast truncates toward zero. With the default Small multiplier of 0.5,
		        // a burst of 30 becomes 15, and a burst of 5 becomes 2 because 2.5 is truncated.
		        currentParticleBursts[i].minCount = (short) (currentParticleBursts[i].minCount * carrotAmountMultiplier);
		        currentParticleBursts[i].maxCount = (short) (currentParticleBursts[i].maxCount * carrotAmountMultiplier);
		    }

		    // Applies the scaled counts to the coin system, while the unscaled values stay in
		    // _originalBursts for the next call.
		    _coinExplosionParticleSystem.emission.SetBursts(currentParticleBursts);

            PlayBreakAnimation();
		}

        /// <summary>
        /// Copies element by element into a new array. Burst is a value type, so editing the
        /// returned elements leaves the source array unchanged.
        /// </summary>
        private ParticleSystem.Burst[] DeepCopyBursts(ParticleSystem.Burst[] originalBursts)
        {
            var returnBursts = new ParticleSystem.Burst[originalBursts.Length];
            
            for (var i = 0; i < returnBursts.Length; i++)
            {
                returnBursts[i] = originalBursts[i];
            }
            
            return returnBursts;
        }
        
        private void PlayBreakAnimation()
        {
            _debrisAnimator.enabled = true;
            _debrisAnimator.Play(PIGGY_BANK_BREAK_ANIMATION_HIT);
        }
        
        /// <summary>
        /// Undoes a break: the particle objects are deactivated, and the animator is stopped and
        /// left disabled until PlayBreakAnimation enables it again.
        /// </summary>
        public void ResetBreakAnimation()
        {
            DisableParticleSystems();
            _debrisAnimator.Stop();
            _debrisAnimator.enabled = false;
        }

        /// <summary>
        /// Deactivates the game objects rather than only stopping emission; nothing in this class
        /// sets them active again.
        /// </summary>
        private void DisableParticleSystems()
        {
            _speedLinesParticleSystem.gameObject.SetActive(false);
            _leftGroundParticleSystem.gameObject.SetActive(false);
            _rightGroundParticleSystem.gameObject.SetActive(false);

            _coinExplosionParticleSystem.gameObject.SetActive(false);
            _fragmentsParticleSystem.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only the speed-line and two ground systems are toggled here; the coin and fragment
        /// systems are not touched.
        /// </summary>
        private void SetOptionalParticleSystemEmission(bool value)
        {
            _speedLinesParticleSystem.enableEmission = value;
            _leftGroundParticleSystem.enableEmission = value;
            _rightGroundParticleSystem.enableEmission = value;
        }

        /// <summary>
        /// Maps the carrot amount to its serialized multiplier. Any value outside the four named
        /// cases falls back to the None multiplier.
        /// </summary>
        private float GetCarrotAmountMultiplierFromType(CarrotAmountType carrotAmountType)
        {
            float carrotAmountMultiplier;

            switch (carrotAmountType)
            {
                case CarrotAmountType.None:
                    carrotAmountMultiplier = _noCarrotAmountMultiplier;
                    break;
                case CarrotAmountType.Small:
                    carrotAmountMultiplier = _smallCarrotAmountMultiplier;
                    break;
                case CarrotAmountType.Medium:
                    carrotAmountMultiplier = _mediumCarrotAmountMultiplier;
                    break;
                case CarrotAmountType.Large:
                    carrotAmountMultiplier = _largeCarrotAmountMultiplier;
                    break;
                default:
                    carrotAmountMultiplier = _noCarrotAmountMultiplier;
                    break;
            }

            return carrotAmountMultiplier;
        }

        private void CheckForOptionalParticleSystems(CarrotAmountType carrotAmountType)
        {
            // None and Small are treated as a pouch and silence the speed-line and ground systems.
            // Medium, Large and any other value switch them on.
            var pouch = carrotAmountType == CarrotAmountType.None || carrotAmountType == CarrotAmountType.Small;

            if (pouch)
            {
                SetOptionalParticleSystemEmission(false);
            }
            else
            {
                SetOptionalParticleSystemEmission(true);
            }
        }
    }
}
