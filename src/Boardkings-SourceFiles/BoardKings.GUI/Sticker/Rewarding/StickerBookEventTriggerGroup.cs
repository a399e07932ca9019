/*
 * Fixed event lists that sticker pack groups wait on. The response handler stores one as a group's
 * subscription key and releases the group when that subscription fires. The lists are static and
 * wrapped read-only, so every group that uses a list holds the same shared instance.
 */
using System.Collections.ObjectModel;
using BoardKings.Types;

namespace BoardKings.StickerSystem
{
    public class StickerBookEventTriggerGroup
    {
        /// <summary>
        /// Key of the handler's default group. It serves packs from unmapped responses, packs
        /// handed in through SubscribePacksToDefaultEvents, and packs parked when they could not be
        /// opened.
        /// </summary>
        public static readonly ReadOnlyCollection<BKEventType> StickerHandOutPoints = new ReadOnlyCollection<BKEventType>(
            new[]
            {
                BKEventType.TrainToLocalTransitionFinished,
                
                BKEventType.TrainToRemoteTransitionFinished,

                BKEventType.ExitVM,
                
                BKEventType.ClosedShop,
                
                BKEventType.ClosedOneClickBuy,
                
                BKEventType.PartyEnded,
                
                BKEventType.ExitStealPanel,

                BKEventType.MiniGameExit,
                
                BKEventType.Landed,
                
                BKEventType.ExitTownhallUpgrade,
                
                BKEventType.NewLayoutQuestCutsceneEnded,
                
                BKEventType.VMPurchaseSequenceEnded,

                BKEventType.PiggyBroken,      
                BKEventType.BrokeOutOfJail,   
                BKEventType.HidingShop,
                BKEventType.BuildingLiberated,
                BKEventType.OnViewedPerks
            });
		
        public static readonly ReadOnlyCollection<BKEventType> StartFTUEPoints = new ReadOnlyCollection<BKEventType>(
	        new[]
	        {
		        BKEventType.TrainToLocalTransitionFinished,

		        BKEventType.ClosedShop,
	        });
        
        /// <summary>
        /// Key for packs from layout transition responses.
        /// </summary>
        public static readonly ReadOnlyCollection<BKEventType> StickerPackWhenNewBoardReady = new ReadOnlyCollection<BKEventType>(
	        new[]
	        {
		        BKEventType.NewBoardReadyToPlay,
	        });
        
        /// <summary>
        /// Key for packs from mission wheel spin responses.
        /// </summary>
        public static readonly ReadOnlyCollection<BKEventType> StickerPackWhenMissionQuestWon = new ReadOnlyCollection<BKEventType>(
	        new[]
	        {
		        BKEventType.TriggerStickerPackMissionQuestWon,
	        });
        
        /// <summary>
        /// Key for packs from tournament prize collection responses.
        /// </summary>
        public static readonly ReadOnlyCollection<BKEventType> StickerPackWhenTrialFinished = new ReadOnlyCollection<BKEventType>(
	        new[]
	        {
		        BKEventType.TriggerStickerPackTrialFinished,
	        });
        
        /// <summary>
        /// When a group keyed on this list fires through TriggerStickerPackPromotion, the handler
        /// asks for promotions after the rewards; DynamicIAP does not set that flag.
        /// </summary>
        public static readonly ReadOnlyCollection<BKEventType> StickerPackOnPromotionPopup = new ReadOnlyCollection<BKEventType>(
	        new[]
	        {
		        BKEventType.TriggerStickerPackPromotion,
		        BKEventType.DynamicIAP,
	        });
        
        /// <summary>
        /// Key for packs from collectibles prize claim responses.
        /// </summary>
        public static readonly ReadOnlyCollection<BKEventType> StickerPackWhenClaimedPrizeForLuckyStickerMinigame = new ReadOnlyCollection<BKEventType>(
	        new[]
	        {
		        BKEventType.StickerPackWhenClaimedPrizeForLuckyStickerMinigame,
	        });
    }
}
