using BoardKings.Audio.PlaybackToken;

namespace BoardKings.Audio.SFX
{
    public interface ISFXManager
    {
        IAudioPlaybackToken Play(string sfxName, bool loop = false);
        BoardKings.Audio.Channel.IAudioChannel Channel { get; }
    }
}
