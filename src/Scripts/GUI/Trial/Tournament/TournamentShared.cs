/*
 * Serializable display settings for a tournament action entry: an icon with its color, the text,
 * background and dotted-line colors, an obsolete action type list and the action names.
 */
using System;
using BoardKings.Tournament.Data;
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament
{
	[Serializable]
	public class TournamentActionInfoConfiguraration
	{
		public Sprite Icon;
		public Color IconColor;
		public Color TextColor;
		public Color BackgroundColor;
		public Color DottedLineColor;
		[Obsolete] public TournamentActionType[] TournamentActionTypes;
		public string[] ActionNames;
	}
}
