/*
 * Template glue piece: names the pool that spawns copies and the gap to the next piece.
 */
using UnityEngine;

namespace BoardKings.Platformer
{
	public class PlatformerGluePiece : MonoBehaviour
	{
		public PlatformerGluePieceAssetPool PiecePool;

		public float ToNextDistance
		{
			get;
			set;
		}
	}
}
