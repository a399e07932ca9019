/*
 * A handle to one playback. IVolumeControl sets volume, pitch and position and fades, with
 * FadeIn's volume defaulting to 1f. RegisterOnStop, Stop and IsAlreadyStopped cover stopping.
 */
using System;

namespace BoardKings.Audio.PlaybackToken
{
    public interface IAudioPlaybackToken
    {
        IVolumeControl VolumeControl { get; }
        void RegisterOnStop(Action onStop);
        void Stop();
        bool IsAlreadyStopped { get; }
    }

    public interface IVolumeControl
    {
        float Volume { get; set; }
        float Pitch { get; set; }
        float PlaybackTime { get; set; }
        void FadeOut(float duration, Action onEnd = null);
        void FadeIn(float duration, float volume = 1f, Action onEnd = null);
    }
}
