/*
 * Unity view that creates the game's injection context in Awake, with itself as the context view.
 */
using strange.extensions.context.impl;

namespace BoardKings.Game
{
	public class BKGameRoot : ContextView
	{
		public BKGameRoot()
		{
		}

		private void Awake()
		{
			context = new Configuration.BKGameContext(this);
		}
	}
}
