/*
 * Maps each bunny type to two transforms, one for spawning and one for display.
 */
using UnityEngine;

namespace BoardKings.DependencyBunnies
{
    public interface IDependencyBunnyLocationProvider
    {
        Transform GetSpawnLocation(DependencyBunnyType type);
        Transform GetDisplayLocation(DependencyBunnyType type);
    }
}
