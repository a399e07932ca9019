/*
 * Preset tutorial answer for travelling to a board. It holds the board data, the mingle tile
 * distribution and the id of the player to show there; skipping it requests travel of the Random
 * type.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;

namespace BoardKings.Tutorial.Server
{
	public class BakedGoToBoardResponse : BaseBakedResponse<ServerResponseGoToBoard>
    {
        public BoardData TargetBoard;
        public List<RemotePathTileData> MingleTilesDistribution;
        
        public MinglePlayer TargetPlayer { get; private set; }
        public string TargetPlayerId;

        /// <summary>
        /// TargetPlayer stays null until PreProcess resolves TargetPlayerId through the tutorial
        /// model.
        /// </summary>
        protected override void OnPreProcess(MockServerPlayerData playerData, TutorialServerContext serverContext)
        {
            TargetPlayer = serverContext.TutorialModel.GetTutorialPlayer(TargetPlayerId);
        }

        public override void SkipStep(IMockServer targetServer, MockServerPlayerData playerData)
        {
            targetServer.MockGoToBoard(new ServerRequestGoToBoard() {TravelToType = TravelType.Random});
        }
    }
}
