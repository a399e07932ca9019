/*
 * Where download stats appear: in the preloader or in the game.
 */
namespace BoardKings.DownloadingStats
{
    public enum Placement
	{
		Preloader,
		Game
	}
}
