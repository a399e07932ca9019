/*
 * Declares a shared static list of five event types: a transition finishing, an exit, two closes,
 * and DynamicIAP.
 */
using System.Collections.Generic;

namespace BoardKings.Types
{
    public class PartyTriggerGroup
    {
        public static List<BKEventType> PartyStartPoints = new List<BKEventType>
        {
            BKEventType.TrainToLocalTransitionFinished,
            BKEventType.ExitVM,
            BKEventType.ClosedShop,
            BKEventType.ClosedOneClickBuy,
            BKEventType.DynamicIAP
        };
     }
}
