/*
 * A displayer for the debug console that can also flip its own visibility.
 */
using BoardKings.Game.DisplayManager;
using UnityEngine;
using UnityEngine.Events;

namespace BoardKings.GUI.AdminPanel
{
    public interface IDebugConsoleDisplayer : IDisplayer
    {
        void ToggleVisibility();
    }
}
