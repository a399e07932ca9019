/*
 * Server reply to a prize claim. StickerPacksRewardCommand applies and shows the gained resources,
 * and a non-null GainedLandmark is marked owned.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Landmarks.Data;

namespace BoardKings.StickerSystem.Communication
{
	public class ServerResponseCollectiblesClaimPrize : BaseServerPlayerResourceResponse
	{
		public List<byte> CopsPositions { get; set; }
        
		public LandmarkData GainedLandmark { get; set; }
		public BKResource GainedResources { get; set; }
	}
}
