/*
 * A side panel displayer that can also play the invite button pulse.
 */
using BoardKings.Communication;
using BoardKings.Game.DisplayManager;
using UnityEngine;

namespace BoardKings.GUI.SidePanel
{
    public interface ISidePanelDisplayer : IDisplayer
    {
        void PlayInviteButtonPulse();
    }
}
