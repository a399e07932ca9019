namespace BoardKings.Player
{
	/// <summary>
	/// The server's names for the player's state flags.
	/// </summary>
	public static class ServerGameState
	{
		public const PlayerStateFlags WAITING_FOR_PIG_MINIGAME = PlayerStateFlags.InProgressOfPiggyBankMiniGame;
	}
}
