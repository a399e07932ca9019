/*
 * Supplies the injected StickerBookBadgeView as the BaseBadgeView that the shared badge mediator
 * base class works with.
 */
using BoardKings.GUI.Base;

namespace BoardKings.Stickerbook.UI
{
    public class StickerBookBadgeMediator : BaseBadgeMediator
    {
        public StickerBookBadgeMediator()
        {
        }

        [Inject]
        public StickerBookBadgeView StickerBookBadgeView { get; set; }

        protected override BaseBadgeView BaseBadgeView
        {
            get { return StickerBookBadgeView; }
        }
    }
}
