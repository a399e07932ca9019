/*
 * Holds a body model's type and the Animator that plays its animations.
 */
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{
    public class PopulationItemBody : MonoBehaviour
    {
        public PopulationBodyType BodyType;
        public Animator BodyAnimator;
    }
}
