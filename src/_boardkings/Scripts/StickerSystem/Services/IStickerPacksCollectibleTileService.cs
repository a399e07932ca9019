/*
 * Adds pack-on-tile style to collectible tiles: the current style string and a signal carrying
 * style updates.
 */
using BoardKings.Quests;
using strange.extensions.signal.impl;

namespace BoardKings.StickerSystem.Services
{
    public interface IStickerPacksCollectibleTileService : ICollectibleTileService
    {
        string CurrentActivePackOnTileStyle { get; }
        Signal<string> PackOnStyleUpdatedSignal { get; }
    }
}
