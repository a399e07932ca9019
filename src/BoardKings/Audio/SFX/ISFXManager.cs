/*
 * Plays sound effects by name; each overload returns an IAudioPlaybackToken for that playback, and
 * Channel exposes the manager's audio channel.
 */
using BoardKings.Audio.PlaybackToken;

namespace BoardKings.Audio.SFX
{
    public interface ISFXManager
    {
        IAudioPlaybackToken Play(string sfxName, bool loop = false);
        IAudioPlaybackToken Play(string sfxName, float volumeScale);
        IAudioPlaybackToken Play(string sfxName, bool loop, System.Action onEnd);
        IAudioPlaybackToken Play(string sfxName, bool loop, float startTime, float volume, System.Action onEnd);
        BoardKings.Audio.Channel.IAudioChannel Channel { get; }
    }
}
