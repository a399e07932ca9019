/*
 * Registers sticker response handling on the game server mediator and subscribes sticker packs to
 * default events or to a read-only event group tagged with a group type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BoardKings.Game.Communication;
using BoardKings.Types;

namespace BoardKings.StickerSystem
{
    public interface IStickerResponseHandler
    {
        void RegisterHandler(IGameServerMediatorService gameServerMediatorService);
        void SubscribePacksToDefaultEvents(List<StickerPack> packs);
        void SubscribePacksToEventGroup(List<StickerPack> packs, ReadOnlyCollection<BKEventType> eventsGroup, System.Type groupType);
    }
}
