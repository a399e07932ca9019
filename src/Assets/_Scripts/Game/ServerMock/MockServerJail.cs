using BoardKings.Game.Communication;
using Police.Communication;

namespace BoardKings.Game.ServerMock.Server
{
    /// <summary>
    /// The mock server's answer to the jail choice (JailService, BakedChooseJailActionResponse): the player leaves the jail,
    /// paying the fine to continue.
    /// </summary>
    public partial class MockServer
    {
        public virtual ServerResponseChooseJailAction MockServerRequestChooseJailAction(ServerRequestChooseJailAction request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            if (request.ActionType == JailActionType.Continue)
            {
                _playerData.PlayerData.Resources -= _playerData.PlayerData.CurrentJailFine;
            }
            _playerData.PlayerData.IsInJail = false;
            _playerData.SavePlayerData();

            var response = this.CreateOkResponse<ServerResponseChooseJailAction>();
            response.CurrentResources = _playerData.PlayerData.Resources;
            response.PlayerBoardData = _playerData.BoardData.Clone();
            response.NewPosition = _playerData.PlayerData.CurrentTile;
            return response;
        }
    }
}
