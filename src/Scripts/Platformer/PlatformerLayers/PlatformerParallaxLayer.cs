/*
 * Moves its transform by (LayerDeapth − 1) times each camera step: depth 1 stays still, depth 0
 * moves back one-for-one.
 */
using UnityEngine;

namespace BoardKings.Platformer
{
	public class PlatformerParallaxLayer : MonoBehaviour, IPlatformerMoveable
	{
		[Range(-1f, 1f)] public float LayerDeapth;
		
		public virtual void OnCameraMoved(float xMovement, PlatformerCamera camera)
		{
			transform.Translate(xMovement * (LayerDeapth - 1f), 0f, 0f);
		}
	}
}
