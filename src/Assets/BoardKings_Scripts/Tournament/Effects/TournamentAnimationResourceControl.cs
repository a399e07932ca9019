/*
 * Instantiates a copy of the given prefab under each transform in the inherited ObjectBodies. Each
 * copy is then moved to its parent's local origin; a null result is skipped.
 */
using BoardKings.Effects;
using UnityEngine;

namespace BoardKings.Tournament.Effects
{
    public class TournamentAnimationResourceControl : AnimationResourceControl
    {
        public void ApplyObjectToAllBodies(GameObject itemBodyPrefab)
        {
            foreach (var itemBody in ObjectBodies)
            {
                var newObject = Instantiate(itemBodyPrefab, itemBody);
                if (newObject == null)
                    continue;

                newObject.transform.localPosition = Vector3.zero;
            }
        }
    }
}
