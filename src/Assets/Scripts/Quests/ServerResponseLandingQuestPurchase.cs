/*
 * Server reply to a landing quest purchase, adding an optional new cop tile and an optional next
 * landing quest to the player resource response.
 */
using BoardKings.Game.Communication;
using BoardKings.Quests;
using UnityEngine;

namespace BoardKings.Building
{
    public class ServerResponseLandingQuestPurchase : BaseServerPlayerResourceResponse
    {
        private const string NEW_COP_POSITION_FORMAT = "NewCopPosition: {0} ";
        private const string LANDING_QUEST_FORMAT = "LandedBuildingType: {0}, NextCopGemPrice: {1}";

        public byte? NewCopPosition { get; set; }

        public LandingQuest LandingQuest { get; set; }

        /// <summary>
        /// Builds log text from the optional parts and returns an empty string when neither
        /// NewCopPosition nor LandingQuest is set. The landing quest part shows the gem price under
        /// the NextCopGemPrice label.
        /// </summary>
        public override string ToString()
        {
            string s = string.Empty;
            if (NewCopPosition.HasValue)
            {
                s = string.Format(NEW_COP_POSITION_FORMAT, NewCopPosition);
            }
            if (LandingQuest != null)
	        {
                s = string.Format(LANDING_QUEST_FORMAT, LandingQuest.LandedBuildingType, LandingQuest.Price.PremiumCurrency);
            }
            return s;
        }
    }
}
