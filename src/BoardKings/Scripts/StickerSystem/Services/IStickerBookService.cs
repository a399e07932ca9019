/*
 * Main sticker book service, extending the pack-on-tile collectible tile service. Initialize takes
 * the collectibles login response. Callers then read status flags, the active album, its remaining
 * time and the triggers. They subscribe to setup, storyteller, availability and new-sticker
 * signals and to timer events. The service also runs first-time-user-experience handling as a
 * promise and forwards mini-game prize claims to the server.
 */
using System;
using System.Collections.Generic;
using BoardKings.GUI.StickerBook.Data;
using BoardKings.Quests;
using BoardKings.StickerSystem.Communication;
using RSG;
using strange.extensions.signal.impl;

namespace BoardKings.StickerSystem.Services
{
    public interface IStickerBookService : IStickerPacksCollectibleTileService
    {
        bool IsStickerBookInitialized { get; }
        bool IsStickerBookActive { get; }
        bool IsStickerBookHidden { get; }
        bool IsStickerSidePanelComingSoon { get; }
        bool IsInteractable { get; }
        bool IsTradingLocked { get; }
        Signal SetUpComplete { get; }
        Signal ShowStoryteller { get; }
        bool IsStorytellerVisible { get; set; }
        Signal OnStickerBookAvailabilityChanged { get; }
        TimeSpan TimeToEndActiveAlbum { get; }
        TimeSpan TimeToEndDuplicatesTradeLock { get; }
        StickerTriggerData[] Triggers { get; }

        bool IsFTUE { get; set; }
        bool ResponseFTUE { get; set; }
        string LastActiveAlbumId { get; set; }
        bool WasStorytellerSeenInThisAlbum { get; set; }
        bool TutorialStartsOnDuplicates { get; set; }
        string ActiveAlbumId { get; }
        StickerAlbumDefinition ActiveAlbum { get; }
        Signal OnNewStickersStateChange { get; }
        string CurrentlyViewedAlbum { get; }

        /// <summary>
        /// These are plain C# events, unlike the Signal properties above; subscribers attach with
        /// += and detach with -=.
        /// </summary>
        event Action AlbumTimerTicked;
        event Action DuplicatesLockTimerTicked;
        event Action AlbumTimeExpired;

        void Initialize(ServerResponseCollectiblesLogin loginResponse);
        void SetQuestItems(List<int> questItems, bool silent);
        bool BookContainsNewStickers();
        bool BookContainsHasLuckyMiniGameStickers();
        IPromise StartFTUEHandling(bool isResponseFTUE);
        /// <summary>
        /// Takes the same arguments as the server mediator's claim and resolves with the server's
        /// claim-prize response.
        /// </summary>
        IPromise<ServerResponseCollectiblesClaimPrize> StickerBookClaimMiniGamePrize(string stickerId, PlayerTrial.Data.GiftingValuablesType giftType);
    }
}
