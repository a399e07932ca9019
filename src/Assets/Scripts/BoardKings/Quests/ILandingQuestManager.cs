
/*
 * Landing quest calls for cops: whether one can be purchased, its gem price, the purchase itself,
 * and closing the bubble.
 */
namespace BoardKings.Quests
{
	public interface ILandingQuestManager
	{
		bool HasCopToPurchase();

		int CopGemPrice();

		void UpdateLandingQuest( LandingQuest landingQuest );

		void PurchaseCop();

		void CopBubbleClose( bool purchased );
	}
}
