/*
 * The result of a sticker trade, holding the resource granted and its blast type. IsValidForBlast
 * needs both a blast type and a non-zero resource, so the defaults give false.
 */
using BoardKings.Economy;
using BoardKings.GUI.Economy;

namespace BoardKings.GUI.StickerBook.Data
{
    public class StickersTradeResult
    {
        public BKResource Resource = BKResource.Zero;
        public ResourceBlastType ResourceBlastType = ResourceBlastType.NoBlast;

        public bool IsValidForBlast
        {
            get { return ResourceBlastType != ResourceBlastType.NoBlast && !Resource.IsZero; }
        }
    }
}
