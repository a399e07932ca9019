/*
 * Preset tutorial answer for a steal. It holds a win flag, nullable stolen resources, and the ids
 * of the next carrot king and of other victims; skipping it steals at index 0.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Player;
using BoardKings.Steal.Communication;

namespace BoardKings.Tutorial.Server
{
	public class BakedStealResponse : BaseBakedResponse<ServerResponseSteal>
    {
        public MinglePlayer[] PreGeneragedOtherVictims { get; private set; }
        public string[] PreGeneratedOtherVictimIds { get; set; }
        
        public MinglePlayer NextCarrotKing { get; private set; }
        public string NextCarrotKingId { get; set; }
        
        public bool ShouldWin { get; set; }
        public BKResource? StolenResources { get; set; }

        /// <summary>
        /// Turns the stored ids into tutorial players; both player properties stay unset until this
        /// runs. PreGeneratedOtherVictimIds must be set because the loop walks it directly, and the
        /// resolved victims keep the ids' order.
        /// </summary>
        protected override void OnPreProcess(MockServerPlayerData playerData, TutorialServerContext serverContext)
        {
            NextCarrotKing = serverContext.TutorialModel.GetTutorialPlayer(NextCarrotKingId);

            List<MinglePlayer> tempVictims = new List<MinglePlayer>();
            foreach (string preGeneratedOtherVictimId in PreGeneratedOtherVictimIds)
            {
                tempVictims.Add(serverContext.TutorialModel.GetTutorialPlayer(preGeneratedOtherVictimId));
            }
            
            PreGeneragedOtherVictims = tempVictims.ToArray();
        }

        public override void SkipStep(IMockServer targetServer, MockServerPlayerData playerData)
        {
            targetServer.MockStealFromKing(new ServerRequestSteal(){StealIndex = 0});
        }
    }
}
