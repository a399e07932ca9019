/*
 * Pairs a transform to avoid with its kind of avoidance. The constructor sets both once, and from
 * outside they can only be read.
 */
using BoardKings.Population.MaxScripts;
using UnityEngine;

namespace BoardKings.Population
{
    public class PopulationAvoidTarget
    {
        public PopulationAvoidTarget(Transform avoidTransform, PopulationAvoidType avoidType)
        {
            AvoidTransform = avoidTransform;
            AvoidType = avoidType;
        }

        public Transform AvoidTransform { get; private set; }

        public PopulationAvoidType AvoidType { get; private set; }
    }
}
