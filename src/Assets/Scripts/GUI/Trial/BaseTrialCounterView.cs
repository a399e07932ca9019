/*
 * Applies a tournament visual bundle to the counter's timer label, timer background and
 * collectible icon, and switches an out-of-service overlay on or off. The overlay is created from
 * a prefab the first time the service is reported off and is reused afterwards. Counter changes
 * run through the base counter and then drive the counter animation.
 */
using BoardKings.GUI.Counter;
using BoardKings.GUI.Services;
using BoardKings.GUI.Trial.Tournament.Effects;
using BoardKings.Scriptables;
using BoardKings.Utils;
using BoardKings.Utils.Extensions;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.GUI.Trial
{
    public abstract class BaseTrialCounterView : BaseCounterView, IServiceStateIndicator
    {
        #region Unity Inspector Variables

        [SerializeField] protected UnityEngine.Animation _counterAnimation;
        [SerializeField] private float _singlePointClipDuration;
        [SerializeField] protected GameObject _outOfServicePrefab;
        [SerializeField] protected Transform _outOfServiceHolder;
        [SerializeField] private TrialResourcesAnimationView _resourceAnimator;

        #endregion

        #region Protected Variables

        protected GameObject _outOfService;

        #endregion

        #region Public Methods

        /// <summary>
        /// A null configuration resets the timer label and background to white and hides the
        /// collectible icon with a clear color; otherwise the icon is hidden only when the bundle
        /// has no outlined sprite.
        /// </summary>
        public virtual void Initialize(ScriptableTournamentBundle visualConfiguration)
        {
            if (visualConfiguration != null)
            {
                _timerLabel.color = visualConfiguration.TimerTextColor;
                _timerBackground.color = visualConfiguration.TimerBackgroundColor;
                _collectibleIcon.sprite = visualConfiguration.CollectibleOutlinedSprite;
                _collectibleIcon.color = visualConfiguration.CollectibleOutlinedSprite == null ? Color.clear : Color.white;

                // The resource animator is re-pointed at the bundle's collectible prefab only when
                // both the prefab and the animator exist.
                if (visualConfiguration.CollectiblePrefab != null && !_resourceAnimator.IsNull())
                {
                    _resourceAnimator.OverrideAnimatedPrefab(visualConfiguration.CollectiblePrefab);
                    _resourceAnimator.Initialize();
                }
            }
            else
            {
                _timerLabel.color = Color.white;
                _timerBackground.color = Color.white;
                _collectibleIcon.sprite = null;
                _collectibleIcon.color = Color.clear;
            }

            // Stores the inspector duration of a single-point clip as the counter duration before
            // the base initialization runs.
            _currentCounterDuration = _singlePointClipDuration;
            base.Initialize();
        }

        public virtual void SetServiceState(bool isServiceOn)
        {
            if (isServiceOn)
            {
                GameObjectUtils.SafeSetActive(_outOfService, false);
            }
            else
            {
                // The overlay is instantiated under its holder only on the first off state; later
                // calls just toggle the same instance.
                if (_outOfService == null)
                {
                    _outOfService = Instantiate(_outOfServicePrefab, _outOfServiceHolder);
                }

                GameObjectUtils.SafeSetActive(_outOfService, true);
            }
        }

        public virtual void HideTimer()
        {
            GameObjectUtils.SafeSetActive(_timerAnimation.gameObject, false);
            _timerAnimation.SafePlayStop();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The base updates the counter first, and the counter animation is driven afterwards, with
        /// an extra call when the update is an intermediate step.
        /// </summary>
        protected override void SetCounter(long count, bool isIntermediate = false)
        {
            base.SetCounter(count, isIntermediate);

            _counterAnimation.SafePlayStop();
            if (isIntermediate)
            {
                _counterAnimation.SafePlayStop(true);
            }
        }

        #endregion
    }
}
