/*
 * Names the three resource kinds population code works with; serializable.
 */
using System;

namespace BoardKings.Population.MaxScripts.Scripts.Classes
{
    [Serializable]
    public enum PopulationResourceType
    {
        Coins,
        Gems,
        Rolls
    }
}
