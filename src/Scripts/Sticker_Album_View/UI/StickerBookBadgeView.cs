/*
 * Badge view type with no members beyond those of BaseBadgeView.
 */
using BoardKings.GUI.Base;

namespace BoardKings.Stickerbook.UI
{
	public class StickerBookBadgeView : BaseBadgeView
	{
		public StickerBookBadgeView()
		{
		}
	}
}
