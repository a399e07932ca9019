using UnityEngine;

namespace BoardKings.MultiplierEffects
{
    // The burst shown when the multiplier button is pressed: plays the particle systems below it.
    public class FxButtonPress : MonoBehaviour
    {
        public void OnPress()
        {
            foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>(true))
            {
                particles.Play();
            }
        }
    }
}
