using System;

namespace BoardKings.Game.StartupSequence
{
    public interface IPostLoginSequenceItem
    {
        /// <summary>
        /// Run the item
        /// </summary>
        void Run();

        /// <summary>
        /// Event to be fired upon completing the item
        /// </summary>
        event Action Done;
    }
}
