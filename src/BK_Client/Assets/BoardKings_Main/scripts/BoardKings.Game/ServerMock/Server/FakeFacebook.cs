using System.Collections.Generic;
using BoardKings.Player;

namespace BoardKings.Game.ServerMock
{
    /// <summary>
    /// The mock server's stand-in for the player's Facebook friends: they appear on its leaderboards and as travel destinations.
    /// </summary>
    public static class FakeFacebook
    {
        public static readonly List<BasePlayer> Friends = new List<BasePlayer>
        {
            new BasePlayer { FacebookId = "mock_friend_1", Name = "Dana K", Avatar = 2, ImageId = "11F", Score = 420 },
            new BasePlayer { FacebookId = "mock_friend_2", Name = "Tom B", Avatar = 5, ImageId = "13M", Score = 310 },
            new BasePlayer { FacebookId = "mock_friend_3", Name = "Noa S", Avatar = 9, ImageId = "15F", Score = 275 },
            new BasePlayer { FacebookId = "mock_friend_4", Name = "Ben L", Avatar = 11, ImageId = "18M", Score = 190 },
            new BasePlayer { FacebookId = "mock_friend_5", Name = "Maya R", Avatar = 4, ImageId = "16F", Score = 95 }
        };
    }
}
