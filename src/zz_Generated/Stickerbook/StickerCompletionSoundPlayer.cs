/*
 * Plays the configured sound each time its object is enabled, once an SFX manager has been
 * supplied through Initialize. Enabling the object before Initialize plays nothing.
 */
using BoardKings.Audio.SFX;
using UnityEngine;

namespace BoardKings.StickerSystem
{
    public class StickerCompletionSoundPlayer : MonoBehaviour
    {
        [SerializeField]
        private string _audioSourceKey;

        private ISFXManager _sfxManager;

        private void OnEnable()
        {
            if (_sfxManager != null)
            {
                _sfxManager.Play(_audioSourceKey);
            }
        }

        public void Initialize(ISFXManager sfxManager)
        {
            _sfxManager = sfxManager;
        }
    }
}
