using BoardKings.MissonQuest.Communication;

namespace BoardKings.Game.ServerMock.Server
{
    /// <summary>
    /// The mock server's answers for the missions (see MockMissionQuestHandler).
    /// </summary>
    public interface IMockMissionsServer
    {
        ServerResponseMissionsLogin MockMissionsLogin(ServerRequestMissionsLogin request);

        ServerResponseSpinMissionWheel MockSpinMissionWheel(ServerRequestSpinMissionWheel request);
    }
}
