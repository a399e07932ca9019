/*
 * Tile collectible driver whose Hide returns an already-resolved promise, so hiding completes at
 * once whether or not immediate is set.
 */
using RSG;

namespace BoardKings.Layouts
{
    public class InstantHideTileCollectibleDriver : TileCollectibleDriver
    {
        public override IPromise Hide(bool immediate)
        {
            return Promise.Resolved();
        }
    }
}
