/*
 * Server response for the Twitter share reward, carrying player resources through its base class.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Twitter.Communication
{
    public class ServerResponseTwitterRewards : BaseServerPlayerResourceResponse
    {
        
    }
}
