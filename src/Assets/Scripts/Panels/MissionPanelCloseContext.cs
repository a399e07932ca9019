/*
 * Carries which bottom panel view was open and whether closing happens immediately.
 */
using BoardKings.GUI.BottomPanel;
using UnityEngine;

namespace BoardKings.MissionPanel
{
    public class MissionPanelCloseContext
    {
        public BottomPanelViewType OpenedView { get; set; }
        public bool Immediate { get; set; }
    }
}
