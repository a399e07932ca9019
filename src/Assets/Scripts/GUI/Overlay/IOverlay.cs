/*
 * An overlay that can be shown and hidden and reports clicks on it.
 */
using System;

namespace BoardKings.GUI.Overlay
{
    public interface IOverlay
    {
        event Action Clicked;

        void Show();

        void Hide();
    }
}
