using UnityEngine;

namespace BoardKings.MiniGames.BaseDropMiniGame
{
	// Two points: where the camera stands and where it looks
	public struct Line
	{
		public Vector3 Point1;

		public Vector3 Point2;
	}
}
