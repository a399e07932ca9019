/*
 * Shared rotation and translation speed constants for population motion code.
 */
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{
    public class PopulationMotionConsts : MonoBehaviour
    {
        public const float SPEED_ROTATION = 8f;
        public const float SPEED_TRANSLATION = 2f;
    }
}
