/*
 * One album entry in the snapping album carousel. Initialize records its index and id, and whether
 * its state allows the active-album particles. LoadAssets then shows a loading overlay until the
 * album image promise settles. Selection changes scale the button up or down. A press goes both to
 * a callback, which is told whether loading has finished, and to OnPressedSignal.
 */
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using DG.Tweening;
using RSG;
using strange.extensions.signal.impl;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.StickerSystem
{
    public class StickerAlbumButtonView : MonoBehaviour, ISnappingListItem
    {
        [SerializeField]
        private Image _iconImage;
        [SerializeField]
        private GameObject _loadingOverlayObject;
        [SerializeField]
        private GameObject _failedMessage;
        [SerializeField]
        private GameObject _activeAlbumParticleEffect;
        [SerializeField]
        private GameObject _pulseEffect;

        public Signal OnPressedSignal = new Signal();

        private Action<bool> _onPressed;
        private bool _isLoading;
        /// <summary>
        /// Set only for albums in the Active state, and cleared if asset loading fails, so a failed
        /// album shows no particles.
        /// </summary>
        private bool _particleState;

        public int Index { get; set; }
        public string Id { get; set; }
        /// <summary>
        /// Read from the live hierarchy each time, unlike Index, which is stored at initialization.
        /// </summary>
        public int ItemIndex { get { return transform.GetSiblingIndex(); } }

        public void Initialize(StickerAlbumStateType state, int index, string id)
        {
            Index = index;
            Id = id;

            // States other than these three leave _particleState unchanged.
            switch (state)
            {
                case StickerAlbumStateType.Active: _particleState = true; break;
                case StickerAlbumStateType.Closed: _particleState = false; break;
                case StickerAlbumStateType.ComingSoon: _particleState = false; break;
            }
        }

        /// <summary>
        /// Particles stay off while loading. Finally then turns them on or off from _particleState,
        /// which Catch may have cleared. _isLoading is reset only on success, so after a failed
        /// load Pressed keeps reporting the album as not ready.
        /// </summary>
        public void LoadAssets(IPromise<StickerAlbumSelectionAssets> selectionPromise)
        {
            _isLoading = true;

            _loadingOverlayObject.SafeSetActive(true);
            _failedMessage.SafeSetActive(false);
            _iconImage.gameObject.SafeSetActive(false);
            _activeAlbumParticleEffect.SafeSetActive(false);

            selectionPromise
                .Then(bundle =>
                    {
                        _isLoading = false;
                        _iconImage.sprite = bundle.AlbumSelectionImage;
                        _iconImage.gameObject.SafeSetActive(true);
                    })
                .Catch(e =>
                    {
                        _failedMessage.SafeSetActive(true);
                        _particleState = false;
                    })
                .Finally(() =>
                    {
                        _loadingOverlayObject.SafeSetActive(false);
                        _activeAlbumParticleEffect.SafeSetActive(_particleState);
                    });
        }

        public void SetPressCallback(Action<bool> onPressed)
        {
            _onPressed = onPressed;
        }

        public void Pressed()
        {
            // Readiness is passed on instead of the call being skipped, so the receiver can still
            // snap to this album while its assets load. SetPressCallback must run first, because
            // invoking a null delegate throws.
            _onPressed(!_isLoading);

            OnPressedSignal.Dispatch();
            SetPulseEffectEnabled(false);
        }

        public void OnSelectionChanged(int indexSelected)
        {
            SetAsSelected(Index == indexSelected);
        }

        /// <summary>
        /// DOKill stops any running scale tween first, so a pending grow cannot override a shrink.
        /// Selected buttons grow to full size over one second with an elastic ease; others jump at
        /// once to 72% scale. Particles show only when the button is selected and the album's state
        /// allows them.
        /// </summary>
        public void SetAsSelected(bool isSelected)
        {
            transform.DOKill();

            if (isSelected == true)
            {
                transform.DOScale(Vector3.one, 1.0f).SetEase(Ease.OutElastic);
            }
            else
            {
                transform.DOScale(Vector3.one * 0.72f, 0.0f);
            }
            
            _activeAlbumParticleEffect.SafeSetActive(isSelected && _particleState);
        }

        public void SetPulseEffectEnabled(bool enabled)
        {
            _pulseEffect.SafeSetActive(enabled);
        }

        Transform ISnappingListItem.transform { get { return transform; } }
    }
}
