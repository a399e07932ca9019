using BoardKings.Game.Communication;

namespace BoardKings.Game.ServerMock.Server
{
    /// <summary>
    /// The mock server's answer to the remote players' missing op logs (getmissingoplogs): the mock keeps no op logs (no other
    /// player acts on the saved player's board), so none is missing.
    /// </summary>
    public partial class MockServer
    {
        public BaseServerResponse MockGetMissingOpLogs(BaseServerRequest request)
        {
            return this.CreateOkResponse<BaseServerResponse>();
        }
    }
}
