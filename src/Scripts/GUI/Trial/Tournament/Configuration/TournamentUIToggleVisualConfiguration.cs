/*
 * Serializable text and background colors for a toggle in its regular, selected and disabled
 * states.
 */
using System;
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament.Configuration
{
	[Serializable]
	public class TournamentUIToggleVisualConfiguration
	{
		public Color RegularTextColor;
		public Color SelectedTextColor;
		public Color DisabledTextColor;
		public Color SelectedBackgroundColor;
	}
}
