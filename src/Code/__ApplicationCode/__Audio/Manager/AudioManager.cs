using System;
using System.Collections.Generic;
using BoardKings.Audio.Channel;
using BoardKings.Audio.PlaybackToken;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.Audio.Manager
{
    /// <summary>
    /// Responsible for instantiating loading and managing the AudioChannels as well as the AudioClips
    /// </summary>
    public class AudioManager : IAudioManager
    {
        private Dictionary<string, IAudioChannel> _audioChannelsByName;
        private Dictionary<string, AudioClip> _audioClipsByName;

        /// <summary>
        /// Initializes a new instance of the <see cref="AudioManager"/> class.
        /// </summary>
        public AudioManager()
        {
            _audioChannelsByName = new Dictionary<string, IAudioChannel>();
            _audioClipsByName = new Dictionary<string, AudioClip>();
        }

        #region IManager Members

        /// <summary>
        /// Registers the audio channel.
        /// </summary>
        /// <param name="audioChannel">The audio channel.</param>
        /// <exception cref="System.InvalidOperationException">Cannot register two audioChannels with the same name: + audioChannel.Name</exception>
        public void RegisterAudioChannel(IAudioChannel audioChannel)
        {
            bool isAlreadyRegistered = _audioChannelsByName.ContainsKey(audioChannel.Name);

            if (isAlreadyRegistered)
            {
                throw new InvalidOperationException("Cannot register two audioChannels with the same name: " + audioChannel.Name);
            }

            _audioChannelsByName[audioChannel.Name] = audioChannel;
        }

        /// <summary>
        /// Registers the audio clip.
        /// </summary>
        /// <param name="clip">The clip.</param>
        /// <exception cref="System.InvalidOperationException">Cannot register two audioClips with the same name: + name</exception>
        public void RegisterAudioClip(String name, AudioClip clip)
        {
            bool alreadyRegistered = _audioClipsByName.ContainsKey(name);

            if (alreadyRegistered)
            {
                throw new InvalidOperationException("Cannot register two audioClips with the same name: " + name);
            }

            _audioClipsByName[name] = clip;
        }

        public IAudioPlaybackToken Play(string audioChannelName, string clipName, bool loop=false)
        {
            var audioChannel = GetAudioChannelByName(audioChannelName);
            var audioClip = _audioClipsByName[clipName];
            return audioChannel.Play(audioClip, loop);
        }

        public IAudioChannel GetAudioChannelByName(string name)
        {
            IAudioChannel audioChannel = null;
            if (_audioChannelsByName.TryGetValue(name, out audioChannel))
            {
                return audioChannel;
            }
            throw new InvalidOperationException("Cannot find unregistered audiochannel: " + name);
        }
        #endregion
    }
}
