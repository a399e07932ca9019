/*
 * Player record extended with a tournament score and a leaderboard position.
 */
namespace BoardKings.Player
{
    public class LeaderboardPlayer : BasePlayer
    {
        public LeaderboardPlayer()
        {}

        public LeaderboardPlayer(BasePlayer playerData,long tournamentScore,int position) : base(playerData)
        {
            TournamentScore = tournamentScore;
            Position = position;
        }

        public long TournamentScore { get; set; }

        public int Position { get; set; }

        /// <summary>
        /// Builds a new instance by assigning the listed base properties and the two leaderboard
        /// values, rather than using the copying base constructor.
        /// </summary>
        public LeaderboardPlayer CloneAsLeaderboardPlayer()
        {
            return new LeaderboardPlayer
            {
                Avatar = Avatar,
                FacebookId = FacebookId,
                Name = Name,
                Score = Score,
                PublicPlayerId = PublicPlayerId,
                ImageId = ImageId,
                AvatarSize = AvatarSize,
                IsBonusReward = IsBonusReward,
                TournamentScore = TournamentScore,
                Position = Position
            };
        }
    }
}
