namespace BoardKings.Game.StartupSequence
{
    public interface IPostLoginSequencer
    {
        /// <summary>
        /// Number of pending sequence items that are not completed yet
        /// </summary>
        int PendingSequenceItems { get; }

        /// <summary>
        /// Add a new item to the sequence
        /// </summary>
        /// <param name="sequenceItem">Sequence item to add</param>
        void AddToSequence(IPostLoginSequenceItem sequenceItem);

        /// <summary>
        /// Run the sequence
        /// </summary>
        void RunSequence();
    }
}
