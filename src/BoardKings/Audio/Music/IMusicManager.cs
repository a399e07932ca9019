/*
 * Plays music tracks by name, fades them out or stops them, and exposes whether a track is playing
 * and the channel it uses.
 */
using BoardKings.Audio.Channel;

namespace BoardKings.Audio.Music
{
    public interface IMusicManager
    {
        void Play(string musicName);
        void FadeOutAndStop(float duration);
        void Stop();
        bool IsPlaying { get; }
        IAudioChannel Channel { get; }
    }
}
