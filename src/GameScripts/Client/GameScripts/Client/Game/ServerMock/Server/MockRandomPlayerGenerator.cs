/*
 * Supplies fake player identities for the mock server. Public and mingle players come from a
 * random fake-friend entry, paired with a fresh GUID and random resources. Bots come from a fixed
 * list of five templates that is walked in order. The list position is kept in static state across
 * calls, so each call continues where the last one stopped.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using MideRel.Extensions;
using BoardKings.Player;
using UnityEngine;

namespace BoardKings.Game.ServerMock.Server
{
    public static class MockRandomPlayerGenerator
    {
	    /// <summary>
	    /// This list holds the templates that GenerateBots cycles through. Its order sets the
	    /// sequence in which bots are handed out.
	    /// </summary>
	    private static readonly List<BasePlayer> Bots = new List<BasePlayer>
	    {
			new BasePlayer
		    {
			    Avatar = 13,
			    Name = "Alex P",
			    ImageId = "17M"
		    },

		    new BasePlayer
		    {
			    Avatar = 6,
			    Name = "Sam R",
			    ImageId = "10M"
		    },

		    new BasePlayer
		    {
			    Avatar = 7,
			    Name = "Kim D",
			    ImageId = "14F"
		    },

		    new BasePlayer
		    {
			    Avatar = 15,
			    Name = "Lee M",
			    ImageId = "12M"
		    },

		    new BasePlayer
		    {
			    Avatar = 3,
			    Name = "Max J",
			    ImageId = "16M"
		    }
	    };

	    /// <summary>
	    /// This is the next template position. It wraps with modulo Bots.Count and persists between
	    /// calls.
	    /// </summary>
	    private static int _randomPlayerIndex = 0;

        public static BasePlayer GenerateBasePlayer()
        {
            var player = FakeFacebook.Friends.GetRandom();
            return player;
        }

        public static BasePublicPlayer GenerateBasePublicPlayer()
        {
            var id = Guid.NewGuid().ToString();
            var basePlayer = GenerateBasePlayer();
            var basePublicPlayer = new BasePublicPlayer(basePlayer, id);
            return basePublicPlayer;
        }

        /// <summary>
        /// Cash is drawn from 0–9999 and keys from 0–49, since the int upper bounds are excluded.
        /// </summary>
        public static MinglePlayer GenerateMinglePlayer()
        {
            var basePublicPlayer = GenerateBasePublicPlayer();

            BKResource resource = new BKResource 
            {
                Cash = UnityEngine.Random.Range(0, 10000), 
                Keys = UnityEngine.Random.Range(0, 50)
            };

            var minglePlayer = new MinglePlayer(basePublicPlayer, resource);

            return minglePlayer;
        }

	    /// <summary>
	    /// A count of 0 returns an empty list, and counts above five repeat names. For example,
	    /// starting at index 3 with count 4 yields Lee M, Max J, Alex P and Sam R, and leaves the
	    /// index at 2.
	    /// </summary>
	    public static List<BasePlayer> GenerateBots(int count)
	    {
		    var foundBots = new List<BasePlayer>();
		    for (int i = 0; i < count; i++)
		    {
			    var bot = Bots[_randomPlayerIndex].CloneAsBasePlayer();
			    foundBots.Add(bot);

			    _randomPlayerIndex = (_randomPlayerIndex + 1) % Bots.Count;
		    }
		    
		    return foundBots;
	    }
    }
}
