/*
 * Preset tutorial answer for an attack dice throw. It carries the dice values and the quests to
 * return; skipping it sends a plain attack throw request to the mock server.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Game.ServerMock.Server;

namespace BoardKings.Tutorial.Server
{
	public class BakedAttackThrowResponse : BaseBakedThrowResponse<ServerResponseAttackThrowDice>
    {
        public List<BuildingUpgradeData> ReturnQuests { get; set; }
        
        public BakedAttackThrowResponse(params byte[] diceResults) : base(diceResults)
        {
        }

        public override void SkipStep(IMockServer targetServer, MockServerPlayerData playerData)
        {
            targetServer.MockAttackThrowDice(new ServerRequestAttackThrowDice());
        }
    }
}
