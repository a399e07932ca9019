/*
 * Abstract MonoBehaviour base, letting OverlayManager hold inspector-assigned overlays through
 * IOverlay.
 */
using System;
using UnityEngine;

namespace BoardKings.GUI.Overlay
{
    public abstract class BasicOverlay : MonoBehaviour, IOverlay
    {
        public abstract event Action Clicked;

        public abstract void Show();

        public abstract void Hide();
    }
}
