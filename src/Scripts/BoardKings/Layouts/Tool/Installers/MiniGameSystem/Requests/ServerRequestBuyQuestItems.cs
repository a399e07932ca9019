/*
 * Request to buy quest items, carrying the price the client expects.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace BoardKings.Layouts
{
    public class ServerRequestBuyQuestItems : BaseServerRequest
    {
        public int ExpectedPrice { get; set; }
    }
}
