/*
 * Server reply to a tournament prize collect, carrying resource changes, theme ids, an optional
 * landmark id, refreshed tournament and challenge login data, and a tile type.
 */
using System;
using BoardKings.Challenge.Data;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Data;
using BoardKings.Player;
using BoardKings.Tournament.Data;
using BoardKings.Utils.GUI;
using BoardKings.Building;

namespace BoardKings.Tournament.Communication
{
    public class ServerResponseCollectTournamentPrize : BaseServerPlayerResourceResponse
    {

        /// <summary>
        /// Declared with new, hiding the base DeltaResources; code reading through the base type
        /// sees the base property instead.
        /// </summary>
        public new BKResource DeltaResources {get; set;}

        public Nullable<byte> CurrentThemeId { get; set; }
        public Int32 TournamentThemeActionType { get; set; }
        public Nullable<byte> ThemeId { get; set; }


        public Nullable<Int32> LandmarkId { get; set; }

        public TournamentLoginData TournamentLoginData { get; set; }

        public ChallengeLoginData ChallengeLoginData { get; set; }

        public CrmTileType CrmTileType { get; set; }
    }
}
