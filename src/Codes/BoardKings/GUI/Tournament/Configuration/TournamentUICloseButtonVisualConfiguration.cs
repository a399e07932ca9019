/*
 * Serializable trio of colors for a close button: base, shine and the X mark.
 */
using UnityEngine;

namespace BoardKings.GUI.Tournament.Configuration
{
    [System.Serializable]
    public class TournamentUICloseButtonVisualConfiguration
    {
        public Color BaseColor;
        public Color ShineColor;
        public Color XColor;
    }
}
