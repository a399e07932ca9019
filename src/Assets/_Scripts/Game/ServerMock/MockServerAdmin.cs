using BoardKings.Game.Communication;
using BoardKings.GUI.AdminPanel.Communication;

namespace BoardKings.Game.ServerMock.Server
{
    /// <summary>
    /// The mock server's answer to the admin panel's player state (AddPlayerResourcesCommand, automation/setplayerstate):
    /// the saved player's keys, gems and rolls become the requested ones; a resource the request leaves out stays.
    /// </summary>
    public partial class MockServer
    {
        public virtual BaseServerResponse MockSetPlayerState(ServerRequestChangePlayerState request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            var resources = request.ChangeablePlayerFields == null ? null : request.ChangeablePlayerFields.Resources;
            if (resources != null)
            {
                var playerResources = _playerData.PlayerData.Resources;
                playerResources.Keys = resources.Keys ?? playerResources.Keys;
                playerResources.PremiumCurrency = resources.Gems ?? playerResources.PremiumCurrency;
                playerResources.Energy = resources.Rolls ?? playerResources.Energy;
                _playerData.PlayerData.Resources = playerResources;
            }
            _playerData.SavePlayerData();

            return this.CreateOkResponse<BaseServerResponse>();
        }
    }
}
