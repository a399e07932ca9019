/*
 * Plain data holder pairing a group's icon and colors with its list of action entries;
 * TournamentActionInfoItemGroup.SetData reads it to build a styled group.
 */
using System.Collections.Generic;
using BoardKings.Tournament.Data;
using UnityEngine;

namespace BoardKings.GUI.Tournament
{
    public class TournamentActionInfoVisualData
    {
        public Sprite Icon { get; set; }
        public Color IconColor { get; set; }
        public Color TextColor { get; set; }
        public Color BackgroundColor { get; set; }
        public Color DottedLineColor { get; set; }
        public List<TournamentActionInfo> TournamentActionsInfo { get; set; }
    }

}
