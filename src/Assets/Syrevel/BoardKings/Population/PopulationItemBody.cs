using UnityEngine;
using BoardKings.Population.MaxScripts;

namespace BoardKings.Population.ObnoNo
{
    public class PopulationItemBody : MonoBehaviour
    {
        public PopulationBodyType BodyType;
        public Animator BodyAnimator;
    }
}
