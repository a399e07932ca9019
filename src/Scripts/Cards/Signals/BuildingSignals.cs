/*
 * StrangeIoC signals: one carries an int for a claimed building bonus, the other an upgrade server
 * response with its request.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Building.Signals
{
    public class BuildingBonusClaimedSignal : Signal<int>
    {

    }

    public class ResponseBuildingUpgradeSignal : Signal<ServerResponseBuildingUpgrade, BuildingUpgradeRequestData>
    {

    }
}
