/*
 * Serializable text colors for a toggle's regular, selected and disabled states, plus its selected
 * background color.
 */
using UnityEngine;

namespace BoardKings.GUI.Tournament.Configuration
{
    [System.Serializable]
    public class TournamentUIToggleVisualConfiguration
    {
        public Color RegularTextColor;
        public Color SelectedTextColor;
        public Color DisabledTextColor;
        public Color SelectedBackgroundColor;
    }
}
