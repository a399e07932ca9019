/*
 * Maps a path tile's step data to its tile stack, and deinitializes all stacks.
 */
namespace BoardKings.Path
{
	public interface IPathTileStackManager
	{
		ITileStack GetStackForPathTile( ITileStepData pathTileStepData );

		void DeinitializeTileStacks();
	}
}
