/*
 * Preset tutorial answer for a building upgrade. It carries the quests that follow the upgrade and
 * a nullable building index that is used when the step is skipped.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.Game.ServerMock.Server;

namespace BoardKings.Tutorial.Server
{
	public class BakedUpgradeResponse : BaseBakedResponse<ServerResponseBuildingUpgrade>
    {
        public List<BuildingUpgradeData> NewQuests { get; set; }
        public byte? SkipBuildingIndex { get; set; }
        public BakedUpgradeResponse(params BuildingUpgradeData[] nextQuests)
        {
            NewQuests = new List<BuildingUpgradeData>();
            NewQuests.AddRange(nextQuests);
        }

        /// <summary>
        /// Picks the building to upgrade in this order: SkipBuildingIndex when set, otherwise the
        /// first current quest's building, otherwise the request's default index. For example,
        /// SkipBuildingIndex 2 upgrades building 2 whatever the quests say.
        /// </summary>
        public override void SkipStep(IMockServer targetServer, MockServerPlayerData playerData)
        {
            ServerRequestBuildingUpgrade request = new ServerRequestBuildingUpgrade();
            
            if (SkipBuildingIndex != null)
            {
                request.BuildingIndexToUpgrade = SkipBuildingIndex.Value;
            }
            else
            {
                if (playerData.CurrentQuests.Count > 0)
                {
                    var data = playerData.CurrentQuests.First();
                    request.BuildingIndexToUpgrade = data.BuildingIndexToUpgrade;
                }
            }

            targetServer.MockUpgrade(request);
        }
    }
}
