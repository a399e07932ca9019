using BoardKings.LayoutTransition.Data;
using BoardKings.Layouts;
using RSG;

namespace BoardKings.LayoutTransition.Signals
{
    /// <summary>
    /// Contains all the data needed from the server with regards to "level up" action.
    /// Result of the server being out of sync by one (due to our server structure), therefore we have to show a "level up" screen at
    /// the beginning of the next board where the player is allowed to transition.
    /// </summary>
    public class TransitionLevelUpSignalContext
    {
        /// <summary>
        /// If set, we call this promise at the end.
        /// </summary>
        public Promise CallbackPromise;
        /// <summary>
        /// Server related data.
        /// </summary>
        public ServerResponseLayoutTransition serverResponseLayoutTransition;
        public PreTransitionLevelUpData PreTransitionLevelUpData;
    }
}
