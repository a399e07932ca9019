/*
 * Holds the current king player and the rolls-to-unlock count, and gives each its own signal. Both
 * update methods assign the value before dispatching, so a listener such as StealBuildingMediator
 * reads the new value inside its callback. Each call dispatches even when the value has not
 * changed.
 */
using BoardKings.Player;
using strange.extensions.signal.impl;

namespace BoardKings.Steal
{
    public class KingStealModel : IKingStealModel
    {
        public MinglePlayer CurrentKing { get; private set; }
        public int RollsToUnlock { get; private set; }
        public Signal KingUpdated { get; private set; }
        public Signal RollsToUnlockUpdated { get; private set; }

        public KingStealModel()
        {
            // RollsToUnlock is left at its default of 0, and no signal fires during construction.
            CurrentKing        = null;
            KingUpdated        = new Signal();
            RollsToUnlockUpdated = new Signal();    
        }

        public void UpdateKing(MinglePlayer currentKing)
        {
            CurrentKing = currentKing;
            KingUpdated.Dispatch();
        }
        
        public void UpdateRollsToUnlock(int rollsRemaining)
        {
            RollsToUnlock = rollsRemaining;
            RollsToUnlockUpdated.Dispatch();
        }
    }
}
