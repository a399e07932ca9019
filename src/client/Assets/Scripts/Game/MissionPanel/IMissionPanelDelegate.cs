/*
 * Callbacks a mission panel uses to fetch missions and district data for a DistrictType, fetch
 * mayor data and report an upgrade buy click.
 */
using System.Collections.Generic;
using BoardKings.Path.Data;

namespace BoardKings.MissionPanel
{
    public interface IMissionPanelDelegate
    {
        List<MissionData> GetMissionsForDistrict(DistrictType districtType);

        DistrictData GetDistrictData(DistrictType districtType);

        void OnUpgradeBuyClick(BasicMissionData missionItem);

        MayorData GetMayorData();
    }
}
