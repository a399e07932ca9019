/*
 * Resource kinds with fixed values; Unknown is -1 and no member is 0, so default(ResourceType)
 * names none of them.
 */
using BoardKings.Gatcha;

namespace BoardKings.GUI.ResourceChangeIndicator
{
	public enum ResourceType
	{
		Unknown	= -1,
		Keys	= 1,
		Gems	= 2,
		Energy	= 3,
		Population = 4,
		Cops = 5,
		TournamentItem = 6,
		Theme = 7,
		Avatar = 8,
		Dice = 9,
		Blank = 10,
		LayoutItem = 11,
		Landmark = 12,
		JuiceItem = 13,
		StickerPack = 14
	}
}
