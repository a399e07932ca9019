/*
 * Request for a landing quest purchase; it carries no fields beyond those of its base request.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Quests
{
    public class ServerRequestLandingQuestPurchase : BaseServerRequest
    { }
}
