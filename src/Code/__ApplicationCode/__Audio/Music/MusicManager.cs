/*
 * Plays one looping music track at a time on a named channel of the shared audio manager, keeping
 * the current track's playback token so it can be stopped, faded out or checked. Starting a new
 * track stops the one still playing first.
 */
using System;
using System.Linq;
using BoardKings.Audio.Channel;
using BoardKings.Audio.Manager;
using BoardKings.Audio.PlaybackToken;
using UnityEngine;

namespace BoardKings.Audio.Music
{
    public class MusicManager : IMusicManager
    {
        public readonly String MusicChannelName;
        public readonly IAudioManager AudioManager;

        /// <summary>
        /// Null before any Play and after Stop or FadeOutAndStop; it can also hold a token that has
        /// already stopped, which IsPlaying checks.
        /// </summary>
        private IAudioPlaybackToken _currentAudioPlaybackToken;

        public MusicManager(IAudioManager audioManager, String musicChannelName)
        {
            AudioManager = audioManager;
            MusicChannelName = musicChannelName;
        }
        
        #region IMusicManager Membersc

        public bool IsPlaying
        {
            get { return _currentAudioPlaybackToken != null && !_currentAudioPlaybackToken.IsAlreadyStopped; }
        }


        /// <summary>
        /// Plays the specified music clip from looking up resource within music channel.
        /// </summary>
        /// <param name="musicName">Name of the music.</param>
        public void Play(string musicName)
        {
            // A token that has already stopped is not stopped again, only replaced below.
            if (IsPlaying)
            {
                Stop();
            }

            // The true argument is the loop flag, as SFXManager passes its loop parameter in the
            // same position.
            var audioPlaybackToken = AudioManager.Play(MusicChannelName, musicName, true);
            _currentAudioPlaybackToken = audioPlaybackToken;
        }


        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            if (_currentAudioPlaybackToken == null)
                return;

            _currentAudioPlaybackToken.Stop();
            _currentAudioPlaybackToken = null;
        }

        public void FadeOutAndStop(float duration)
        {
            //There is nothing to fade out
            if (_currentAudioPlaybackToken == null || _currentAudioPlaybackToken.IsAlreadyStopped)
            {
                return;
            }

            // The token is cleared while the fade is still running, so IsPlaying reports false and
            // a new Play will not stop the fading track; the token's own Stop runs when the fade
            // ends.
            _currentAudioPlaybackToken.VolumeControl.FadeOut(duration, _currentAudioPlaybackToken.Stop);
            _currentAudioPlaybackToken = null;
        }



        /// <summary>
        /// Gets the audio channel.
        /// </summary>
        /// <value>
        /// The audio channel.
        /// </value>
        public IAudioChannel Channel
        {
            // Looked up by name on each access rather than stored.
            get { return AudioManager.GetAudioChannelByName(MusicChannelName); }
        }


        #endregion
    }
}
