/*
 * Reply to a refresh-offer purchase, holding cop positions and an optional next offer price.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication;

namespace Police.Communication
{
    public class ServerResponseBuyPoliceRefreshOffer : BaseServerPlayerResourceResponse
    {
        public List<byte> CopsPositions { get; set; }
        public int? CopOfferPrice { get; set; }
    }
}
