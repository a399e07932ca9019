/*
 * Registers channels and named clips, then plays a clip chosen by name on a channel chosen by
 * name, returning a playback token.
 */
using System;
using BoardKings.Audio.Channel;
using BoardKings.Audio.PlaybackToken;
using UnityEngine;

namespace BoardKings.Audio.Manager
{
    public interface IAudioManager
    {
        void RegisterAudioChannel(IAudioChannel audioChannel);
        void RegisterAudioClip(String name, AudioClip clip);
        IAudioPlaybackToken Play(string audioChannelName, string clipName, bool loop = false);
        IAudioChannel GetAudioChannelByName(string name);
    }
}
