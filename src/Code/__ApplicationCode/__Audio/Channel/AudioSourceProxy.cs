using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Audio.PlaybackToken;
using MideRel.Extensions;
using JetBrains.Annotations;
using UnityEngine;

namespace BoardKings.Audio.Channel
{
    /// <summary>
    /// Proxy object to wrap AudioSource instances
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class AudioSourceProxy : MonoBehaviour,IVolumeControl
    {
        private AudioSource _cachedAudioSource;
        private float _channelVolume;
        private float _volumePct;

        private AudioSource CachedAudioSource
        {
            get
            {
                if (_cachedAudioSource == null)
                {
                    _cachedAudioSource = GetComponent<AudioSource>();
                }

                return _cachedAudioSource;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is playing.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is playing; otherwise, <c>false</c>.
        /// </value>
        public bool IsPlaying
        {
            get { return CachedAudioSource.isPlaying; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the clip loops after finishing.
        /// </summary>
        /// <value><c>true</c> if the clip loops; otherwise, <c>false</c>.</value>
        public bool Loop
        {
            get { return CachedAudioSource.loop; }
            set { CachedAudioSource.loop = value; }
        }

        [UsedImplicitly, PublicAPI]
        public void SetChannelVolume(float vol)
        {
            _channelVolume = Mathf.Clamp01(vol);
            AdjustAudioSourceVolume();
        }

        /// <summary>
        /// Gets or sets the volume.
        /// </summary>
        /// <value>
        /// The volume.
        /// </value>
        public float Volume
        {
            get { return _volumePct; }
            set
            {
                _volumePct = Mathf.Clamp01(value);
                AdjustAudioSourceVolume();
            }
        }

        public float Pitch
        {
            get { return CachedAudioSource.pitch; }
            set { CachedAudioSource.pitch = value; }
        }

        // the position in the clip, in seconds
        public float PlaybackTime
        {
            get { return CachedAudioSource.time; }
            set { CachedAudioSource.time = value; }
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            CachedAudioSource.Stop();
            CachedAudioSource.clip = null;

            ActionExtentions.SafeInvoke(OnNextStop);
            OnNextStop = null;
        }

        /// <summary>
        /// Destroys the game object this AudioSource is currently located in.
        /// </summary>
        public void DestroyGameObject()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Plays the specified clip.
        /// </summary>
        /// <param name="clip">The clip.</param>
        public void Play(AudioClip clip)
        {
            CachedAudioSource.clip = clip;
            CachedAudioSource.Play();
        }

        /// <summary>
        /// Fades the out.
        /// </summary>
        /// <param name="duration">The duration.</param>
        /// <param name="onEnd">The on end.</param>
        public void FadeOut(float duration, Action onEnd = null)
        {
            StartCoroutine(FadeCoroutine(duration, Volume, 0, onEnd));
        }

        /// <summary>
        /// Fades the in.
        /// </summary>
        /// <param name="duration">The duration.</param>
        /// <param name="to">To.</param>
        /// <param name="onEnd">The on end.</param>
        public void FadeIn(float duration, float to, Action onEnd = null)
        {
            StartCoroutine(FadeCoroutine(duration, 0, to, onEnd));
        }

        /// <summary>
        /// Occurs when [on next stop].
        /// </summary>
        public event Action OnNextStop;

        /// <summary>
        /// Adjusts the audio source volume.
        /// </summary>
        private void AdjustAudioSourceVolume()
        {
            CachedAudioSource.volume = _channelVolume * _volumePct;
        }

        private IEnumerator FadeCoroutine(float duration, float from, float to, Action onEnd)
        {
            float initialVolume = from;
            float elapsed = 0;
            do
            {
                elapsed += Time.deltaTime;
                float t = elapsed / duration;
                Volume = Mathf.Lerp(initialVolume, to, t);
                yield return null;
            } while (elapsed < duration);

            ActionExtentions.SafeInvoke(onEnd);
        }
    }
}
