/*
 * Validation reply carrying current resource totals and the resource delta applied.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace BoardKings.Billing.Communication
{
    public class ServerResponseValidate : BaseServerResponse
    {
        public BKResource CurrentResources { get; set; }
        public BKResource DeltaResources { get; set; }
    }
}
