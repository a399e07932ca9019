namespace BoardKings.MiniGames.BaseMiniGame
{
	// Marks the setup data of a mini game (IMiniGame<T>.Setup)
	public interface IMiniGameConfig
	{
	}
}
