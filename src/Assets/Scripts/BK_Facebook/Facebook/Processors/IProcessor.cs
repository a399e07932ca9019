namespace BoardKings.Game.Processor
{
    /// <summary>
    /// A process that runs once at a time.
    /// </summary>
    public interface IProcessor
    {
        bool IsProcessing { get; }

        void Process();
    }
}
