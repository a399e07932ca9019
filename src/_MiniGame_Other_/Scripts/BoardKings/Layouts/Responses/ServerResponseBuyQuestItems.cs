/*
 * Response to a quest item purchase, carrying the current resources and the new quest item
 * balance.
 */
using BoardKings.Communication;
using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace BoardKings.Layouts
{
    public class ServerResponseBuyQuestItems : BaseServerResponse
    {
        public BKResource CurrentResources { get; set; }
        public int NewQuestItemBalance { get; set; }
    }
}
