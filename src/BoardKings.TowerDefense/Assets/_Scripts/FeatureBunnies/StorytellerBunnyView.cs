/*
 * Drives the storyteller bunny's legacy Animation component through bag open, close and idle
 * clips. Each of these clips has an "Off_"-prefixed twin that is played while the album is
 * inactive. OpenBag and CloseBag pick the on or off variant and record in _lastAnimationClipPlayed
 * which unprefixed idle clip now loops. They also return the length of the transition clip so
 * callers can time follow-up work. Setting IsAlbumActive replays that recorded idle clip in the
 * matching variant. Activation, deactivation and skip requests are not handled here; the methods
 * only raise events for listeners to act on.
 */
using System;
using BoardKings.QuestBunnies;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.FeatureBunnies
{
    public class StorytellerBunnyView : BaseActorBunnyView, IFeatureBunny
    {
        /// <summary>
        /// Used only when the bunny is on; an off-state first open falls back to the regular open
        /// clip, so no "Off_Open_OneTime" clip is needed.
        /// </summary>
        private const string   OPEN_FIRST_TIME_CLIP        = "Open_OneTime";
        private const string   OPEN_CLIP                   = "Open";
        private const string   CLOSE_CLIP                  = "Close";
        private const string   IDLE_CLIP                   = "Idle";
        private const string   IDLE_INSIDE_CLIP            = "Idle_Inside";
        /// <summary>
        /// Builds the off-state twin of a clip, e.g. "Off_" + "Idle" gives "Off_Idle". Every clip
        /// played while the album is inactive must have such a twin on _animation.
        /// </summary>
        private const string   OFF_STATE_PREFIX            = "Off_";
        private const string   CLOSE_CLIP_WITH_PREFIX      = OFF_STATE_PREFIX + CLOSE_CLIP;
        private const string   IDLE_CLIP_WITH_PREFIX       = OFF_STATE_PREFIX + IDLE_CLIP;
        private const string   IDLE_INSIDE_CLIP_WITH_PREFIX = OFF_STATE_PREFIX + IDLE_INSIDE_CLIP;
        
        [SerializeField] private UnityEngine.Animation  _animation;
        [SerializeField] private Transform   _offBunnyTransform;
        [SerializeField] private Transform   _deafultCamera;
        /// <summary>
        /// Only exposed through AnimationEndActivationDelay; this class never reads it itself.
        /// </summary>
        [Tooltip("How long before the animation is done the bunny is considered activated"), SerializeField] private float _animationEndActivationDelay;
        [SerializeField] private GameObject _skipHitBox;

        public    event Action<bool>  DeactivationRequested;
        public    event Action        ActivationRequested;
        public    event Action        OnSkipRequested;
        public    event Action        BunnyActivated;
        public    event Action        OnOffStateChanged;

        private   bool                _bagOpen;
        private   bool                _isAlbumActive;
        
        // this will remember what animation we played last so we can play it off or not off when toggling states
        private   string              _lastAnimationClipPlayed = IDLE_CLIP;
        public override QuestBunnyType         BunnyType     { get { return QuestBunnyType.Storyteller; } }
        public override QuestBunnyBehaviorType BehaviorType  { get { return QuestBunnyBehaviorType.Actor; } }
        /// <summary>
        /// The setter replays the idle clip and raises OnOffStateChanged on every assignment, even
        /// when the value does not change.
        /// </summary>
        public bool IsAlbumActive
        {
            get { return _isAlbumActive; }
            set
            {
                _isAlbumActive    = value;
                BunnyOnOffStateChange(_isAlbumActive);
                OnOffStateChanged.SafeInvoke();
            }
        }

        /// <summary>
        /// Only IDLE_CLIP or IDLE_INSIDE_CLIP are ever recorded, so this plays one of four idle
        /// loops. For example, after OpenBag with isOn false it plays "Off_Idle_Inside".
        /// </summary>
        private void BunnyOnOffStateChange(bool isOn)
        {
            if (_lastAnimationClipPlayed.IsNullOrEmpty()) return;
            var clipToPlay = isOn ? _lastAnimationClipPlayed : OFF_STATE_PREFIX + _lastAnimationClipPlayed;
            _animation.Play(clipToPlay);
        }

        /// <summary>
        /// With no camera transform assigned, the default is a point one unit in front of the
        /// bunny, paired with an identity rotation.
        /// </summary>
        public Vector3    DefaultCameraPosition     { get { return _deafultCamera != null ? _deafultCamera.position : BunnyTransform.position + BunnyTransform.forward; } }
        public Quaternion DefaultCameraRotation     { get { return _deafultCamera != null ? _deafultCamera.rotation : Quaternion.identity; } }
        public float      AnimationEndActivationDelay
        {
            get
            {
                return _animationEndActivationDelay;
            }
        }

        /// <summary>
        /// Example: firstTime true with isOn false gives "Off_Open", not the first-time clip. The
        /// open clip cross-fades in, and the inside idle is queued to loop after it. The returned
        /// value is the open clip's length only, without the idle.
        /// </summary>
        public float OpenBag(bool firstTime = false, bool isOn = true)
        {
            var animationClip = firstTime  && isOn ? OPEN_FIRST_TIME_CLIP : OPEN_CLIP;
            if (!isOn) 
                animationClip = OFF_STATE_PREFIX + animationClip;
            
            _animation.CrossFade(animationClip);
            
            var idleClip = isOn ? IDLE_INSIDE_CLIP : IDLE_INSIDE_CLIP_WITH_PREFIX;
            _animation.PlayQueued(idleClip);

            _bagOpen                     = true;
            // The unprefixed name is stored so BunnyOnOffStateChange can add or drop the prefix
            // later.
            _lastAnimationClipPlayed     = IDLE_INSIDE_CLIP;
            SetSkipHitBoxEnabledState(true);

            return _animation[animationClip].length;
        }

        /// <summary>
        /// Defaults to immediate, which snaps the bag shut without blending. The return value is
        /// still the full close clip length, even though no close clip is left playing in that
        /// case.
        /// </summary>
        public float CloseBag(bool immediate = true, bool isOn = true)
        {
            var closeClipToUse = isOn ? CLOSE_CLIP : CLOSE_CLIP_WITH_PREFIX;
            var animationState = _animation[closeClipToUse];
            
            var idleClipToUse = isOn ? IDLE_CLIP : IDLE_CLIP_WITH_PREFIX;
            
            if (immediate)
            {
                // Moves the close clip to its last frame before playing it.
                animationState.time = animationState.length;
                _animation.Play(closeClipToUse);
                // Sample applies the final closed pose at once, and Stop ends the clip, so the
                // idle loop starts from a fully closed bag.
                _animation.Sample();
                _animation.Stop();

                _animation.Play(idleClipToUse);
            }
            else
            {
                _animation.CrossFade(closeClipToUse);
                _animation.PlayQueued(idleClipToUse);
            }

            // Unlike OpenBag, this leaves the skip hit box as it is; callers turn it off through
            // SetSkipHitBoxEnabledState.
            _lastAnimationClipPlayed = IDLE_CLIP;
            _bagOpen                 = false;
            return _animation[closeClipToUse].length;
        }

        /// <summary>
        /// Only raises the request. Whatever listens decides how to activate, and reports back
        /// through NotifyActivated.
        /// </summary>
        public void Activate()
        {
            ActivationRequested.SafeInvoke();
        }

        /// <summary>
        /// The immediate flag is passed through to DeactivationRequested listeners unchanged.
        /// </summary>
        public void Deactivate(bool immediate = false)
        {
            DeactivationRequested.SafeInvoke(immediate);
        }
        
        public void NotifyActivated()
        {
            BunnyActivated.SafeInvoke();
        }

        public void SetSkipHitBoxEnabledState(bool enabled)
        {
            _skipHitBox.SafeSetActive(enabled);
        }

        public void OnSkipPressed()
        {
            OnSkipRequested.SafeInvoke();
        }

        /// <summary>
        /// PlayNow starts the inside idle clip at once instead of waiting for the queue. It does
        /// not update _lastAnimationClipPlayed or _bagOpen.
        /// </summary>
        public void PlayIdleStateImmediately(bool albumActive)
        {
            var clipToUse = albumActive ? IDLE_INSIDE_CLIP : IDLE_INSIDE_CLIP_WITH_PREFIX;
            _animation.PlayQueued(clipToUse, QueueMode.PlayNow);
        }
    }
}
