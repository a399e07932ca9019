/*
 * Shared card-move state that analytics reads to tell card moves from rolls.
 */
namespace BoardKings.Cards.Context
{
	public class CardContext
	{
		public CardData ActiveGoToCard { get; set; }
		public bool IsCurrentMoveFromCard { get; set; }
		
		public string GetAnalyticsTriggeredBy()
		{
			return (ActiveGoToCard != null) ? "Card" : "Roll";
		}
	}
}
