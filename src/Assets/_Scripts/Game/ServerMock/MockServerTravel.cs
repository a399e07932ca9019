using System.Collections.Generic;
using System.Linq;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Timing;
using DataObjects.Player.Data.News;

namespace BoardKings.Game.ServerMock.Server
{
    /// <summary>
    /// The mock server's visits to the saved player's board, which MockServer lacks: a new player's board has been visited by
    /// the first mock player (FakeFacebook). The login's news tell each visit, the train's revenge list (a throw onto the train
    /// station) holds the visitors, and a travel by revenge goes to the chosen visitor's board (the mock's boards are copies of
    /// the player's own, as a random travel's).
    /// </summary>
    public partial class MockServer
    {
        private List<BasePlayer> GetRevengeList()
        {
            if (_playerData.PlayerMetaData.RevengeList == null)
            {
                _playerData.PlayerMetaData.RevengeList = MockPlayers.Take(1).ToList();
                _playerData.SavePlayerData();
            }
            return _playerData.PlayerMetaData.RevengeList;
        }

        private List<BaseNewsItem> GetVisitNews()
        {
            long now = TimestampUtil.GetCurrentTimestampInTicks();
            return GetRevengeList().Select(visitor => (BaseNewsItem)new BoardUnderAttackNewsItem(visitor) { When = now }).ToList();
        }

        public ServerResponseGoToBoard MockGoToRevengeBoard(ServerRequestGoToBoard request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            if (request.TravelToType != TravelType.Revenge || request.RevengeIndex == null)
            {
                return MockGoToBoard(request);
            }
            BasePlayer revenge = GetRevengeList()[request.RevengeIndex.Value];
            var visitor = new BasePublicPlayer(revenge, revenge.PublicPlayerId);
            return InternalGoToBoard(request, null, null, new MinglePlayer(visitor, _playerData.PlayerData.Resources));
        }
    }
}
