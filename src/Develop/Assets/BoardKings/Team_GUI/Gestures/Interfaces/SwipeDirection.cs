/*
 * Serializable swipe directions, with None at 0 as the default.
 */
using System;

namespace BoardKings.GUI.Gestures
{
	[Serializable]
	public enum SwipeDirection
	{
		None,
		Up,
		Down,
		Left, 
		Right
	}
}
