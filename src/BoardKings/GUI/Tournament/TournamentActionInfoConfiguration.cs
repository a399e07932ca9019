/*
 * Serializable bundle of an icon, four colors and a list of action names, editable as a nested
 * field in Unity's inspector.
 */
using BoardKings.Tournament.Data;
using UnityEngine;

namespace BoardKings.GUI.Tournament
{
    [System.Serializable]
    public class TournamentActionInfoConfiguraration
    {
        public Sprite Icon = null;
        public Color IconColor;
        public Color TextColor;
        public Color BackgroundColor;
        public Color DottedLineColor;

        [System.Obsolete]
        public TournamentActionType[] TournamentActionTypes;
        public string[] ActionNames;
    }
}
