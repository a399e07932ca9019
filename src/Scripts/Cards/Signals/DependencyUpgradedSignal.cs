/*
 * Bundles a building-upgrade server response with a promise; both fields stay null until the code
 * using the context sets them.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using RSG;
using BoardKings.Utils;
using BoardKings.Building;

namespace BoardKings.Building.Signals
{
    public class DependencyUpgradedSignalContext
    {
        public ServerResponseBuildingUpgrade ServerResponseBuildingUpgrade = null;
        public Promise CallbackPromise = null;
    }
}
