/*
 * A named audio channel with relative and absolute volume and a mute flag, which plays a clip and
 * returns a playback token.
 */
using BoardKings.Audio.PlaybackToken;
using UnityEngine;

namespace BoardKings.Audio.Channel
{
    public interface IAudioChannel
    {
        string Name { get; }
        float RelativeVolume { get; set; }
        float AbsoluteVolume { get; set; }
        bool IsMuted { get; set; }

        IAudioPlaybackToken Play(AudioClip audioClip, bool loop);
    }
}
