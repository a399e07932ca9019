/*
 * Show hands back a token for the overlay it shows; Hide takes that token to remove it.
 */
using System;

namespace BoardKings.GUI.Overlay
{
    public interface IOverlayManager
    {
        void Show(OverlayType wantedOverlayType, out string hideToken, Action onClick = null, bool showLoadingImage = true);

        void Hide(string overlayToken);
    }
}
