using BoardKings.Effects;
using BoardKings.Tournament.Effects;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Trial.Tournament.Effects
{
    /// <summary>
    /// This class inherits BasicResourcesAnimationView and used for overriding body prefab
    /// </summary>
    public class TournamentResourcesAnimationView : BasicResourcesAnimationView
    {
        public void OverrideAnimatedPrefab(GameObject itemBodyPrefab)
        {
            var controlClone = Instantiate(_animatedPrefab) as TournamentAnimationResourceControl;
            if (controlClone == null)
            {
                return;
            }
            
            controlClone.ApplyObjectToAllBodies(itemBodyPrefab);
            _animatedPrefab = controlClone;
            
            // keeping cloned game object as template for later instantiations
            controlClone.gameObject.SetActive(false);
        }
    }
}
