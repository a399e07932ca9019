/*
 * Buy-refresh-offer request that adds the price the client expects to pay.
 */
using BoardKings.Game.Communication;

namespace Police.Communication
{
    public class ServerRequestBuyPoliceRefreshOffer : BaseServerResourceRequest
    {
        public int ExpectedPrice { get; set; }
    }
}
