/*
 * Exposes the mediated tile view's id and context, and destroys the tile's GameObject when
 * disposed.
 */
using BoardKings.Layouts.InGame;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.Board
{
	public class TransitionTileMediator : BaseMediator<TransitionTileView>
	{
		public int Id => MediatedView.Id;
		public TileContext TileContext => MediatedView.TileContext;

		public void Dispose()
		{
			Destroy(gameObject);
		}
	}
}
