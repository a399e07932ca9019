/*
 * Configuration values deciding whether the root loader adds a building cache, and how large that
 * cache may grow.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.Building.BuildingLoader.ProxyCached
{
    public class RootBuildingCacheConfiguration : IConfigurable
    {
        public bool RootBuildingCacheEnabled { get; set; }
        public int MaxRootBuildingCacheSize { get; set; }
    }
}
