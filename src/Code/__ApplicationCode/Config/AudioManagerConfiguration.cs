/*
 * Holds the audio settings and applies them to an audio manager. ConfigureAudioManager builds and
 * registers a music channel and an sfx channel, loads the named clips from Resources and registers
 * each under its key, then sets each channel's starting volume. The volumes are set last because
 * they go through a lookup of the channels by name in the manager.
 */
using MideRel.Extensions;
using System.Collections.Generic;
using BoardKings.Audio.Channel;
using BoardKings.Audio.Manager;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UnityEngine;

namespace BoardKings.Audio.Configuration
{
    /// <summary>
    /// Represents the manager configuration
    /// </summary>
    [UsedImplicitly]
    public class AudioManagerConfiguration : IConfigurable
    {
        /// <summary>
        /// These names are used both to register the channels and to look them up again, so any
        /// code that asks the manager for these channels must use the same strings.
        /// </summary>
        public const string MUSIC_CHANNEL_NAME = "Music";
        public const string SFX_CHANNEL_NAME = "Sfx";


        #region Properties

        public float DefaultMusicChannelVolume { get; set; }
        public float DefaultSfxChannelVolume { get; set; }

        public int MaxMusicSimultaneousClip { get; set; }
        public int MaxSfxSimultaneousClip { get; set; }

        public string MusicChannelAudioSourceResource { get; set; }
        public string SfxChannelAudioSourceResource { get; set; }
         
        /// <summary>
        /// Maps the name a clip is registered under in the audio manager to its Resources path;
        /// being sorted, entries load in key order.
        /// </summary>
        public SortedDictionary<string, string> AudioResource { get; set; }
        #endregion

        public void ConfigureAudioManager(IAudioManager audioManager)
        {
            AudioSource musicAudioSourcePrefab = null;
            AudioSource sfxAudioSourcePrefab = null;

            // A null or empty path leaves the prefab null, and that null is passed on to the
            // channel as it is.
            if (!MusicChannelAudioSourceResource.IsNullOrEmpty())
            {
                musicAudioSourcePrefab = Resources.Load<AudioSource>(MusicChannelAudioSourceResource);
            }

            if (!SfxChannelAudioSourceResource.IsNullOrEmpty())
            {
                sfxAudioSourcePrefab = Resources.Load<AudioSource>(SfxChannelAudioSourceResource);
            }

            // The same maximum is passed as both of the channel's two count arguments.
            var musicAudioChannel = new AudioChannel(MUSIC_CHANNEL_NAME, MaxMusicSimultaneousClip, MaxMusicSimultaneousClip, musicAudioSourcePrefab);
            var sfxAudioChannel = new AudioChannel(SFX_CHANNEL_NAME, MaxSfxSimultaneousClip, MaxSfxSimultaneousClip, sfxAudioSourcePrefab);
            audioManager.RegisterAudioChannel(musicAudioChannel);
            audioManager.RegisterAudioChannel(sfxAudioChannel);

            LoadAndCacheAudioClips(audioManager);

            // These lookups by name only find the channels because they were registered above, so
            // this step must stay after the registration.
            audioManager.GetAudioChannelByName(MUSIC_CHANNEL_NAME).AbsoluteVolume = DefaultMusicChannelVolume;
            audioManager.GetAudioChannelByName(SFX_CHANNEL_NAME).AbsoluteVolume = DefaultSfxChannelVolume;
        }

        private void LoadAndCacheAudioClips(IAudioManager audioManager)
        {
            // An empty map registers no clips.
            foreach (var nameToResource in AudioResource)
            {
                var sfx = Resources.Load<AudioClip>(nameToResource.Value);

                // A path that fails to load is logged with its key and skipped, so one bad entry
                // does not stop the remaining clips from registering.
                if (sfx == null)
                {
                    JellyLogger.Log("Could not load audioclip resource for "+nameToResource.Key,LogLevelType.Error);
                    continue;
                }
                audioManager.RegisterAudioClip(nameToResource.Key, sfx);
            }
        }
    }
}
