/*
 * Occupy sign view that adds nothing to its double-sided player base.
 */
using BoardKings.GUI.Base;

namespace BoardKings.MiniGames.Occupy
{
	public class OccupySignView : BasePlayerDoubleSidedUIView
	{
	}
}
