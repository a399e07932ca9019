using System.Collections.Generic;
using System.Linq;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Timing;
using DataObjects.Player.Data.News;

namespace BoardKings.Game.ServerMock.Server
{
    /// <summary>
    /// The mock server's answers for travels, which MockServer lacks: a new player's board has been visited by the first mock
    /// player (FakeFacebook). The login's news tell each visit and the train's revenge list (a throw onto the train station)
    /// holds the visitors; that throw's random player is kept. A travel goes to the chosen player's board (the random player,
    /// the visitor, or the friend of that Facebook id; the mock's boards are copies of the player's own).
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

        // the owner of the board that a travel goes to: the chosen player (none: the saved player's own)
        private MinglePlayer ChosenBoardOwner(ServerRequestGoToBoard request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            BasePlayer target = request.TravelToType == TravelType.Revenge && request.RevengeIndex != null ? GetRevengeList()[request.RevengeIndex.Value]
                : request.TravelToType == TravelType.Random ? _playerData.PlayerMetaData.RandomAttackTarget
                : FakeFacebook.Friends.FirstOrDefault(friend => friend.FacebookId == request.FriendFBID);
            if (target == null)
            {
                return null;
            }
            var owner = new BasePublicPlayer(target, target.PublicPlayerId ?? target.FacebookId);
            return new MinglePlayer(owner, _playerData.PlayerData.Resources);
        }
    }
}
