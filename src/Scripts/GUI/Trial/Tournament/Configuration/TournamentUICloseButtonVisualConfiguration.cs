/*
 * Serializable close-button colors, which the popups apply to the base, shine and X icon images.
 */
using System;
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament.Configuration
{
	[Serializable]
	public class TournamentUICloseButtonVisualConfiguration
	{
		public Color BaseColor;
		public Color ShineColor;
		public Color XColor;
	}
}
