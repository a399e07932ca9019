/*
 * Plays sound effects on a named channel of the shared audio manager and hands each playback token
 * back to the caller, without stopping earlier playbacks, so effects can overlap. The overloads
 * build on one another: each calls a simpler Play and then adjusts the token it gets back.
 */
using System;
using BoardKings.Audio.Channel;
using BoardKings.Audio.Manager;
using BoardKings.Audio.PlaybackToken;

namespace BoardKings.Audio.SFX
{
    public class SFXManager :ISFXManager
    {
        public readonly string SfxChannelName;
        public readonly IAudioManager AudioManager;
        private IAudioPlaybackToken _currentAudioPlaybackToken;
        
        public SFXManager(IAudioManager audioManager, String sfxChannelName)
        {
            AudioManager = audioManager;
            SfxChannelName = sfxChannelName;
        }

        public IAudioPlaybackToken Play(string sfxName,bool loop=false)
        {
            return AudioManager.Play(SfxChannelName, sfxName, loop);
        }

        public IAudioPlaybackToken Play(string sfxName, float volumeScale)
        {
            var token = Play(sfxName);
            // Scales whatever volume the token starts with, so a starting volume of 0.8 with a
            // scale of 0.5 gives 0.4; this overload never loops.
            token.VolumeControl.Volume *= volumeScale;
            return token;
        }

        // onEnd (may be null) is called when the sound stops
        public IAudioPlaybackToken Play(string sfxName, bool loop, Action onEnd)
        {
            var token = Play(sfxName, loop);
            if (onEnd != null)
            {
                // Registered only when a callback is given, so a null onEnd adds nothing to the
                // token.
                token.RegisterOnStop(onEnd);
            }
            return token;
        }

        public IAudioPlaybackToken Play(string sfxName, bool loop, float startTime, float volume, Action onEnd)
        {
            var token = Play(sfxName, loop, onEnd);
            // Start time and volume are applied after playback has begun, and this volume replaces
            // the starting value instead of scaling it.
            token.VolumeControl.PlaybackTime = startTime;
            token.VolumeControl.Volume = volume;
            return token;
        }

        /// <summary>
        /// Gets the audio channel.
        /// </summary>
        /// <value>
        /// The audio channel.
        /// </value>
        public IAudioChannel Channel
        {
            // Looked up by name on each access, like the music channel in MusicManager.
            get { return AudioManager.GetAudioChannelByName(SfxChannelName); }
        }
    }
}
