namespace BoardKings.Population.MaxScripts
{
    /// <summary>
    /// The Lower the priority, the more it can get interrupted.
    /// For example, when you're in confused priority and you have a High priority task to start, then we interrupt the Confused state
    /// and go to the High priority task.
    /// </summary>
    public enum PopulationTaskPriorityType
    {
        /// <summary>
        /// This priority is used for task without a named task,
        /// such as during Idle state or Walk state.
        /// This is an Invalid state in usable scenarios and exists only so the bubble won't pop up during Walking and Idle
        /// </summary>
        NoPriority = 0,
        /// <summary>
        /// This priority is used for tasks that don't happen so often, such as working or Playful
        /// </summary>
        Low = 1,
        /// <summary>
        /// This priority is used for moderately-occuring tasks.
        /// </summary>
        Middle = 2,
        /// <summary>
        /// This priority is used for tasks that happen constantly, such as:
        /// 
        /// Avatar Approach
        /// Evacuated (by force)
        /// Confused
        /// Impressed
        /// </summary>
        Height = 3
    }
}
