using BoardKings.Player;

namespace BoardKings.Game.StartupSequence.Context
{
    /// <summary>
    /// State flags the server sets on the player beyond those PlayerStateFlags names.
    /// </summary>
    public static class PlayerStateFlagsBridgeType
    {
        public const PlayerStateFlags IsDeveloper = (PlayerStateFlags)0x40;

        public const PlayerStateFlags LastLoginToDifferentBoard = (PlayerStateFlags)0x80;
    }
}
