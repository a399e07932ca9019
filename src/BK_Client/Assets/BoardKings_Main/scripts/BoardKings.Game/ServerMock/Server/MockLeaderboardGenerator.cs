/*
 * Builds a fake global leaderboard of 5 to 34 entries. Each entry is a base-player copy of a
 * random fake friend, given a random score from 5 to 999 and a name suffixed with its index.
 */
using System.Collections.Generic;
using BoardKings.Player;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Game.ServerMock.Server
{
    public class MockLeaderboardGenerator
    {
        public static List<BasePlayer> GetGlobalLeaderboard()
        {
            var count = Random.Range(5, 35);
            var listOfPlayers = new List<BasePlayer>(count);
            for (var i = 0; i < count; i++)
            {
                var playerToChange = FakeFacebook.Friends.GetRandom().CloneAsBasePlayer();
                playerToChange.Score = Random.Range(5, 1000);
                playerToChange.Name = playerToChange.Name + "~" + i;
                listOfPlayers.Add(playerToChange);
            }

            return listOfPlayers;
        }
    }
}
