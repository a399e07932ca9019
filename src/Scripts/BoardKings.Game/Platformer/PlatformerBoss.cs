/*
 * Plays the boss's reaction to an attack. It shows a hit object and damage animation chosen by
 * slot type, subtracts the damage from its own health, and plays death instead once health reaches
 * zero. It returns a promise resolved on the animator's "AttackDone" event. A DoubleFireBall plays
 * two heavy-or-death hits in a row and resolves after the second event. Once the promise resolves,
 * the damage is dispatched on the progress updator's boss-hit signal.
 */
using BoardKings.Utils;
using BoardKings.Audio.SFX;
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Service;
using RSG;
using UnityEngine;

namespace BoardKings.Platformer
{
    public class PlatformerBoss : MonoBehaviour
    {
        private const string ON_ATTACK_DONE = "AttackDone";

        private static readonly int DamageHeavyHash = Animator.StringToHash("Damage_Heavy");
        private static readonly int DamageMediumHash = Animator.StringToHash("Damage_Medium");
        private static readonly int DamageLightHash = Animator.StringToHash("Damage_Light");
        private static readonly int DeathHash = Animator.StringToHash("Death");

        [SerializeField] private GameObject _smallHitObject;
        [SerializeField] private GameObject _mediumHitObject;
        [SerializeField] private GameObject _largeHitObject;
        
        [SerializeField] private Animator _animator;

        [SerializeField] private Transform _indicationPivot;
        [SerializeField] private AnimationEventDelegator _animatorDelegator;

        private int _bossHealth;
        private int _bossMaxHealth;
        private IMissionVisualProgressUpdator _progressUpdator;
        private ISFXManager _sfxManager;

        public Transform IndicationPivot => _indicationPivot;

        /// <summary>
        /// Completed at zero or below, so overkill damage also counts.
        /// </summary>
        private bool IsBossCompleted => _bossHealth <= 0;

        public void Initialize(int bossHealth, int bossMaxHealth, IMissionVisualProgressUpdator progressUpdator, ISFXManager sfxManager)
        {
            _progressUpdator = progressUpdator;
            _bossHealth = bossHealth;
            _bossMaxHealth = bossMaxHealth;
            _sfxManager = sfxManager;
        }

        public IPromise Attack(int damage, WheelSlotType slotType)
        {
            // All hit objects are cleared first, so at most one shows per attack.
            _mediumHitObject.SetActive(false);
            _smallHitObject.SetActive(false);
            _largeHitObject.SetActive(false);
            // Slot types not listed keep the light animation and show no hit object.
            int damageHash = DamageLightHash;
            switch (slotType)
            {
                case WheelSlotType.FireBall:
                case WheelSlotType.DoubleFireBall:
                    _largeHitObject.SetActive(true);
                    damageHash = DamageHeavyHash;
                    break;
                case WheelSlotType.StoneBall:
                    _mediumHitObject.SetActive(true);
                    damageHash = DamageMediumHash;
                    break;
                case WheelSlotType.WoodenBall:
                    _smallHitObject.SetActive(true);
                    damageHash = DamageLightHash;
                    break;
            }

            _bossHealth -= damage;

            // For DoubleFireBall, death is left to its second hit, so its first hit always plays
            // heavy.
            if (IsBossCompleted && slotType != WheelSlotType.DoubleFireBall)
            {
                damageHash = DeathHash;
            }

            _sfxManager.Play("PiggyBankHammerSwing");
            _animator.SetTrigger(damageHash);
            
            IPromise attackPromise;
            
            if (slotType == WheelSlotType.DoubleFireBall)
            {
                attackPromise = new Promise();
                // The second hit starts on the first AttackDone event. Health does not change
                // between the two hits, so the death check gives the same result as in the first
                // check.
                _animatorDelegator.GetPromiseToAnimationEvent(ON_ATTACK_DONE).Then(() =>
                {
                    _sfxManager.Play("PiggyBankHammerSwing");
                    if (IsBossCompleted)
                    {
                        _animator.SetTrigger(DeathHash);
                    }
                    else
                    {
                        _animator.SetTrigger(DamageHeavyHash);
                    }

                    // The outer promise resolves only on the second AttackDone event.
                    _animatorDelegator.GetPromiseToAnimationEvent(ON_ATTACK_DONE).Then(((Promise)attackPromise).Resolve);
                });
            }
            else
            {
                attackPromise = _animatorDelegator.GetPromiseToAnimationEvent(ON_ATTACK_DONE) as Promise;    
            }

            // Listeners notified here see the hit only after the animation event, not at the
            // moment health changed.
            attackPromise.Then(() =>
            {
                NotifyAttack(damage);
            });
            
            return attackPromise;
        }

        /// <summary>
        /// Skips when there is no updator or it exposes no boss-hit signal.
        /// </summary>
        private void NotifyAttack(int damage)
        {
            if (_progressUpdator == null || _progressUpdator.OnBossHit == null)
            {
                return;
            }
            _progressUpdator.OnBossHit.Dispatch(damage);
        }
    }
}
