/*
 * One step of the transition path: where the player lands, which way it faces, how far it moves,
 * and an optional tile resource.
 */
using BoardKings.Economy;
using UnityEngine;

namespace BoardKings.LayoutTransition
{
	public class TransitionTileData
	{
		public TransitionTileData()
		{
		}

		public Vector3 StepPosition { get; set; }
		public Quaternion Direction { get; set; }
		public float DistanceToMove { get; set; }
		public BKResource? TileResources { get; set; }
	}
}
