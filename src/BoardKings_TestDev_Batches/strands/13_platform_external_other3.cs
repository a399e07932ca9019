using BoardKings.Audio.PlaybackToken;

namespace BoardKings.Audio.SFX
{
    public interface ISFXManager
    {
        IAudioPlaybackToken Play(string sfxName, bool loop = false);
        IAudioPlaybackToken Play(string sfxName, float volumeScale);
        BoardKings.Audio.Channel.IAudioChannel Channel { get; }
    }
}
