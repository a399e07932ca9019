using UnityEngine;

namespace BoardKings.Utils.Extensions
{
    /// <summary>
    /// Legacy animation helper methods.
    /// </summary>
    public static class LegacyAnimationExtensions
    {
        /// <summary>
        /// Uses safe object reference when playing or stopping a legacy animation
        /// </summary>
        /// <param name="legacyAnimator">Animator</param>
        /// <param name="play">Provide true or false to play or stop animation (stops when left out)</param>
        public static void SafePlayStop(this UnityEngine.Animation legacyAnimator, bool play = false)
        {
            if (legacyAnimator == null || legacyAnimator.clip == null)
            {
                return;
            }

            if (play)
            {
                legacyAnimator.Play();
            }
            else
            {
                legacyAnimator.Stop();
            }
        }

        /// <summary>
        /// Plays the legacy animation and returns the appropriate reference
        /// </summary>
        /// <returns>The animation state.</returns>
        /// <param name="legacyAnimator">legacy animatior.</param>
        /// <param name="clipName">the clip to play.</param>
        /// <param name="queueMode">Queueing.</param>
        public static AnimationState SafePlayQueued(this UnityEngine.Animation legacyAnimator, string clipName,
            QueueMode queueMode)
        {
            if (legacyAnimator == null || legacyAnimator.GetClip(clipName) == null)
            {
                return null;
            }

            return legacyAnimator.PlayQueued(clipName, queueMode);
        }
        
        /// <summary>
        /// Sets the legacy clip, adding it to the anim clip list if it is missing.
        /// </summary>
        /// <param name="legacyAnimation">Legacy animation.</param>
        /// <param name="clip">Clip.</param>
        public static void SetClip(this UnityEngine.Animation legacyAnimation, AnimationClip clip)
        {
            if (legacyAnimation.GetClip(clip.name) == null)
            {
                legacyAnimation.AddClip(clip, clip.name);
            }

            legacyAnimation.clip = clip;
        }
        
        /// <summary>
        /// Plays the last frame of the clip.
        /// </summary>
        /// <param name="legacyAnimator">Legacy animator.</param>
        /// <param name="clipName">Clip name.</param>
        public static void PlayLastFrame(this UnityEngine.Animation legacyAnimator, string clipName)
        {
            if (legacyAnimator == null || legacyAnimator.GetClip(clipName) == null)
            {
                return;
            }

            AnimationState clipState = legacyAnimator[clipName];
            clipState.time = clipState.length;
            legacyAnimator.Play(clipName);
            legacyAnimator.Sample();
            legacyAnimator.Stop();
        }
    }
}
