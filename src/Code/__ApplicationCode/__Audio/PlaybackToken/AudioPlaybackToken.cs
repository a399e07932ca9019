using System;
using System.Collections.Generic;

namespace BoardKings.Audio.PlaybackToken
{
    /// <summary>
    /// Acts as an audio playback object providing the ability to listen for when a sound is finished as well as 
    /// the ability to stop prematurely.
    /// 
    /// Extend this if needed.
    /// </summary>
    public class AudioPlaybackToken : IAudioPlaybackToken
    {
        private Queue<Action> _onStop;
        private IVolumeControl _volumeControl;
 
        public AudioPlaybackToken(IVolumeControl volumeControl)
        {
            _onStop = new Queue<Action>();
            _volumeControl = volumeControl;
        }

        #region IAudioPlaybackToken members

        #region IAudioPlaybackToken Members

        public IVolumeControl VolumeControl
        {
            get { return _volumeControl; }
        }

        #endregion






        public void RegisterOnStop(Action onStop)
        {
            if (IsAlreadyStopped)
            {
                onStop();
                return;
            }

            _onStop.Enqueue(onStop);
        }

        public void Stop()
        {
            if (IsAlreadyStopped) return;

            while (_onStop.Count > 0)
            {
                var action = _onStop.Dequeue();
                action();
            }

            _volumeControl = null;

            IsAlreadyStopped = true;
        }

        public bool IsAlreadyStopped { get; private set; }
       
        
        #endregion
    }
}
