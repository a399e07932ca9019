/*
 * Replaces the inherited animated prefab with an inactive clone whose item bodies carry the given
 * object; if the prefab is not a TournamentAnimationResourceControl, _animatedPrefab is left
 * unchanged.
 */
using BoardKings.Effects;
using BoardKings.Tournament.Effects;
using UnityEngine;

namespace BoardKings.GUI.Tournament.Effects
{
    public class TournamentResourcesAnimationView : BasicResourcesAnimationView
    {
        public void OverrideAnimatedPrefab(GameObject itemBodyPrefab)
        {
            // The clone is edited rather than the prefab it came from; the as-cast yields null for
            // any other component type.
            var tournamentAnimationPrefab = Instantiate(_animatedPrefab) as TournamentAnimationResourceControl;
            if (tournamentAnimationPrefab == null)
            {
                return;
            }
            
            tournamentAnimationPrefab.ApplyObjectToAllBodies(itemBodyPrefab);
            _animatedPrefab = tournamentAnimationPrefab;
            // Deactivated so the stored clone itself does not show or run in the scene.
            tournamentAnimationPrefab.gameObject.SetActive(false);
        }
    }
}
