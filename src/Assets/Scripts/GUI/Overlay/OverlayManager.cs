/*
 * Shows one overlay at a time, chosen by OverlayType, and hands the caller a random token that
 * must be given back to hide it. Show picks the overlay and its matching loading image and records
 * the type, overlay and token. It then subscribes to the overlay's Clicked event and forwards
 * clicks to the caller's callback. Hide checks the token, unsubscribes, clears the callback and
 * resets the type to None. An optional default overlay is activated at startup and hidden
 * separately through HideDefault, outside this token tracking.
 */
using System;
using BoardKings.Utils;
using BoardKings.Utils.Tokens;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.GUI.Overlay
{
    public class OverlayManager : MonoBehaviour, IOverlayManager
    {
        [SerializeField]
        private BasicOverlay _transparent;

        [SerializeField]
        private GameObject _transparentLoadingImage;

        [SerializeField]
        private BasicOverlay _opaque;

        [SerializeField]
        private GameObject _opaqueLoadingImage;

        [SerializeField]
        private BasicOverlay _invisible;

        [SerializeField]
        [Tooltip("Optional overlay to show at startup, not needed if using a preloader scene")]
        private BasicOverlay _defaultOverlay;

        /// <summary>
        /// None means no overlay is shown; Show runs only while this is None.
        /// </summary>
        private OverlayType _activeOverlayType;
        private IOverlay _activeOverlay;
        private GameObject _activeLoadingImage;
        private Action _onClickCallback;

        private string _currentToken;

        private void Awake()
        {
            if (_defaultOverlay != null)
            {
                _defaultOverlay.gameObject.SetActive(true);
            }
        }

        public void Show(OverlayType wantedOverlayType, out string hideToken, Action onClick = null, bool showLoadingImage = true)
        {
            // A second Show before the matching Hide throws, so callers must hide with their token
            // first.
            if (_activeOverlayType != OverlayType.None)
            {
                throw new NotSupportedException("Cannot display multiple overlays at the same time.");
            }

            IOverlay newOverlayToShow;
            switch (wantedOverlayType)
            {
                case OverlayType.None:
                    throw new InvalidOperationException("None is not a real OverlayType");
                case OverlayType.Opaque:
                    newOverlayToShow = _opaque;
                    _activeLoadingImage = _opaqueLoadingImage;
                    break;
                case OverlayType.Transparent:
                    newOverlayToShow = _transparent;
                    _activeLoadingImage = _transparentLoadingImage;
                    break;
                case OverlayType.Invisible:
                    newOverlayToShow = _invisible;
                    // The invisible overlay has no loading image, so showLoadingImage has no
                    // effect for it.
                    _activeLoadingImage = null;
                    break;
                default:
                    throw new NotSupportedException("Unknown OverlayType: " + wantedOverlayType);
            }

            _activeOverlayType = wantedOverlayType;
            _activeOverlay = newOverlayToShow;
            // A fresh token is generated on each Show, so a token from an earlier showing no
            // longer matches once a new overlay is up.
            _currentToken = TokenUtils.GenerateRandomToken();

            InternalShow(_activeOverlay, onClick, showLoadingImage);
            hideToken = _currentToken;
        }

        public void Hide(string overlayToken)
        {
            // Only the token returned by the current Show hides the overlay; any other value
            // throws.
            if (overlayToken != _currentToken)
            {
                throw new InvalidOperationException("Overlay token mismatch");
            }

            InternalHide(_activeOverlay);
            _activeOverlayType = OverlayType.None;
            _currentToken = null;
        }

        public void HideDefault()
        {
            if (_defaultOverlay == null)
            {
                return;
            }

            _defaultOverlay.Hide();
        }

        private void InternalShow(IOverlay overlay, Action onClick, bool showLoadingImage)
        {
            _onClickCallback = onClick;
            // Clicks reach the caller only through OnOverlayClicked, which reads _onClickCallback
            // at the moment of the click.
            overlay.Clicked += OnOverlayClicked;

            if (_activeLoadingImage != null)
            {
                // The loading image is switched on or off to match showLoadingImage before the
                // overlay itself is shown.
                GameObjectUtils.SafeSetActive(_activeLoadingImage, showLoadingImage);
            }

            overlay.Show();
        }

        private void InternalHide(IOverlay overlay)
        {
            _onClickCallback = null;
            // Unsubscribing before Hide means clicks made while a fading overlay hides are no
            // longer forwarded.
            overlay.Clicked -= OnOverlayClicked;
            overlay.Hide();
        }

        private void OnOverlayClicked()
        {
            _onClickCallback.SafeInvoke();
        }
    }
}
