/*
 * Gives a resource animation a custom look by instantiating the given prefab under each of its
 * ObjectBodies and resetting each copy's local position to zero, which centers it on that body.
 */
using BoardKings.Effects;
using UnityEngine;

namespace BoardKings.Tournament.Effects
{
	public class TrialAnimationResourceControl : AnimationResourceControl
	{
		public void ApplyObjectToAllBodies(GameObject itemBodyPrefab)
		{
			foreach (Transform objectBody in ObjectBodies)
			{
				var trialVisual = Instantiate(itemBodyPrefab, objectBody);
				if (trialVisual == null)
				{
					continue;
				}

				trialVisual.transform.localPosition = Vector3.zero;
			}
		}
	}
}
