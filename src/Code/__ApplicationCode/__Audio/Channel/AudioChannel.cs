using MideRel.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MideRel.Logs;
using UnityEngine;
using Object = UnityEngine.Object;
using BoardKings.Audio.PlaybackToken;

namespace BoardKings.Audio.Channel
{
    /// <summary>
    /// Represents an audio channel.
    /// Is able to play audio clips by using registered AudioSources. 
    /// Note: Registered AudioSources need to be taken from pooling to avoid massive object initialization.
    /// </summary>
    public class AudioChannel : IAudioChannel
    {
        private const string AUDIO_SOURCE_CONTAINER_NAME_TEMPLATE = "AudioChannel{0}";
        private const string AUDIO_SOURCE_NAME_TEMPLATE = "AudioChannel{0}_AudioSource{1}";
        private const float FULL_VOLUME = 1f;


        private readonly string _name;
        private int _initialAudioSources = 1;
        private int _maxAudioSources = 1;
        private int _lastGivenAudioSourceIndex = -1;
        private float _absoluteVolume = FULL_VOLUME;
        private float _relativeVolume = FULL_VOLUME;
        private AudioSource _audioSourcePrefab;


        private AudioChannelContainer _audioSourceContainer;
        private List<AudioSourceProxy> _audioSourceProxies;
        private bool _isMuted;


        /// <summary>
        /// Initializes a new instance of the <see cref="AudioChannel"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="initialAudioSources">The initial audio sources.</param>
        /// <param name="maxAudioSources">The max audio sources.</param>
        public AudioChannel(string name, int initialAudioSources, int maxAudioSources) :
            this(name, initialAudioSources, maxAudioSources, null)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="AudioChannel"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="initialAudioSources">The initial audio sources.</param>
        /// <param name="maxAudioSources">The max audio sources.</param>
        /// <param name="prefab">The prefab.</param>
        public AudioChannel(string name, int initialAudioSources, int maxAudioSources, AudioSource prefab)
        {
            _name = name;
            _initialAudioSources = initialAudioSources;
            _maxAudioSources = maxAudioSources;
            _audioSourcePrefab = prefab;
            WarmUpAudioSourcePool();
        }

        #region IAudioChannel Members

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the effective volume. This volume takes into account the muted property,
        /// as well as the absolute and relative volume
        /// </summary>
        /// <returns></returns>
        private float GetEffectiveVolume()
        {
            return _isMuted ? 0 : RelativeVolume * AbsoluteVolume;
        }

        /// <summary>
        /// Updates the effective volume.
        /// </summary>
        private void UpdateEffectiveVolume()
        {
            for (int i = 0; i < _audioSourceProxies.Count; i++)
            {
                var audioSourceProxy = _audioSourceProxies[i];
                audioSourceProxy.SetChannelVolume(GetEffectiveVolume());
            }
        }

        /// <summary>
        /// Relative volume from 0f(muted) to 1f (loudest comparatively to other AudioChannels) - Defaults to 1f
        /// </summary>
        /// <value>
        /// The relative volume.
        /// </value>
        public float RelativeVolume
        {
            get { return _relativeVolume; }
            set 
            {
                _relativeVolume = value;
                UpdateEffectiveVolume();
            }
        }

        /// <summary>
        /// Absolute volume is used for channel to default channel(main/constant) volume
        /// from 0f(muted) to 1f (louded volume) - Defaults to 1F
        /// </summary>
        /// <value>
        /// The volume.
        /// </value>
        public float AbsoluteVolume
        {
            get { return _absoluteVolume; }
            set
            {
                _absoluteVolume = value;
                UpdateEffectiveVolume();
            }
        }


        /// <summary>
        /// Gets a value indicating whether this <see cref="AudioChannel"/> is muted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if muted; otherwise, <c>false</c>.
        /// </value>
        public bool IsMuted
        {
            get { return _isMuted; }
            set
            {
                _isMuted = value;
                UpdateEffectiveVolume();
            }
        }

        /// <summary>
        /// If not AudioSource is available to play that sound, it will not be played
        /// </summary>
        /// <param name="audioClip">The audio clip.</param>
        /// <param name="loop">if set to <c>true</c> [loop].</param>
        public IAudioPlaybackToken Play(AudioClip audioClip, bool loop)
        {
            var audioSourceProxy = GetOrCreateAvailableAudioSource();

            if (audioSourceProxy == null)
            {
                return null;
            }

            audioSourceProxy.Loop = loop;
            audioSourceProxy.Volume = FULL_VOLUME;
            audioSourceProxy.Play(audioClip);

            var audioPlaybackToken = new AudioPlaybackToken(audioSourceProxy);
            audioPlaybackToken.RegisterOnStop(audioSourceProxy.Stop);
            TrackAudioSourcePlay(audioPlaybackToken, audioClip, loop);
            return audioPlaybackToken;
        }

        #endregion

        /// <summary>
        /// Gets the or create available audio source.
        /// </summary>
        /// <returns></returns>
        private AudioSourceProxy GetOrCreateAvailableAudioSource()
        {
            var audioSource = GetAvailableAudioSource();

            if (audioSource == null && _audioSourceProxies.Count < _maxAudioSources)
            {
                return AddAudioSource();
            }

            if (audioSource == null)
            {
                JellyLogger.Log("Failed to play audioClip - no available audiosources exist", LogLevelType.Error);
            }
            return audioSource;
        }

        /// <summary>
        /// Gets next available audio source.
        /// </summary>
        /// <returns></returns>
        private AudioSourceProxy GetAvailableAudioSource()
        {

            for (int i = 0; i < _audioSourceProxies.Count; i++)
            {
                int audioSourceIndex = (_lastGivenAudioSourceIndex + i + 1) % _audioSourceProxies.Count;
                AudioSourceProxy audioSourceProxy = _audioSourceProxies[audioSourceIndex];

                if (audioSourceProxy.IsPlaying) continue;
                _lastGivenAudioSourceIndex = audioSourceIndex;
                return audioSourceProxy;

            }

            return null;
        }


        /// <summary>
        /// Gets the or create audio source container for these configured Audio sources.
        /// </summary>
        /// <returns></returns>
        private AudioChannelContainer GetOrCreateAudioSourceContainer()
        {
            if (_audioSourceContainer == null)
            {
                var audioSourceContainerName = string.Format(AUDIO_SOURCE_CONTAINER_NAME_TEMPLATE, this.Name);
                var audioSourceContainerObj = new GameObject(audioSourceContainerName);
                _audioSourceContainer = audioSourceContainerObj.AddComponent<AudioChannelContainer>();
            }
            return _audioSourceContainer;
        }

        /// <summary>
        /// Tracks the audio source play.
        /// </summary>
        /// <param name="audioPlaybackToken">The audio playback token.</param>
        /// <param name="audioClip">The audio clip.</param>
        /// <param name="loop">if set to <c>true</c> [loop].</param>
        private void TrackAudioSourcePlay(AudioPlaybackToken audioPlaybackToken, AudioClip audioClip, bool loop)
        {
            var audioSourceContainer = GetOrCreateAudioSourceContainer();
            audioSourceContainer.StartCoroutine(TrackAudioSourcePlayCoro(audioPlaybackToken, audioClip, loop));
        }

        /// <summary>
        /// Tracks the audio source play coro.
        /// </summary>
        /// <param name="audioPlaybackToken">The audio playback token.</param>
        /// <param name="audioClip">The audio clip.</param>
        /// <param name="loop">if set to <c>true</c> [loop].</param>
        /// <exception cref="System.InvalidOperationException">Cannot play a null AudioClip</exception>
        private IEnumerator TrackAudioSourcePlayCoro(AudioPlaybackToken audioPlaybackToken, AudioClip audioClip, bool loop)
        {
            if (audioClip == null)
            {
                throw new InvalidOperationException("Cannot play a null AudioClip");
            }

            if (loop)
            {
                yield break;
            }

            yield return new WaitForSeconds(audioClip.length);
            audioPlaybackToken.Stop();
        }

        /// <summary>
        /// Instantiates the audio source or returns prefab if not null.
        /// </summary>
        /// <returns></returns>
        private AudioSource InstantiateAudioSource()
        {
            var audioSourceName = string.Format(AUDIO_SOURCE_NAME_TEMPLATE, Name, _audioSourceProxies.Count);
            AudioSource audioSource=null;
            if (_audioSourcePrefab == null)
            {
                var audioSourceObj = new GameObject(audioSourceName);
                audioSource = audioSourceObj.AddComponent<AudioSource>();
            }
            else
            {
                audioSource = (AudioSource)GameObject.Instantiate(_audioSourcePrefab);
            }
            audioSource.name = audioSourceName;
            return audioSource;
        }

        /// <summary>
        /// Adds the audio source.
        /// </summary>
        private AudioSourceProxy AddAudioSource()
        {
            var audioSource = this.InstantiateAudioSource();

            var audioSourceProxy= audioSource.gameObject.AddComponent<AudioSourceProxy>();
            audioSourceProxy.SetChannelVolume(GetEffectiveVolume());
            audioSourceProxy.Volume = 1f;
            
            var audioSourceContainer = GetOrCreateAudioSourceContainer();
            audioSourceContainer.ParentAudioSource(audioSource);
            _audioSourceProxies.Add(audioSourceProxy);
            return audioSourceProxy;
        }

        /// <summary>
        /// Warms up the audio source pool.
        /// </summary>
        private void WarmUpAudioSourcePool()
        {
            _audioSourceProxies = new List<AudioSourceProxy>();

            for (int i = 0; i < _initialAudioSources; i++)
            {
                this.AddAudioSource();
            }
        }

        /// <summary>
        /// Cleans up the audio source pool.
        /// </summary>
        private void CleanUpAudioSourcePool()
        {
            if (_audioSourceProxies == null)
            {
                return;
            }

            for (int i = 0; i < _audioSourceProxies.Count; i++)
            {
                _audioSourceProxies[i].DestroyGameObject();
            }

            _audioSourceProxies = null;
        }
    }
}
