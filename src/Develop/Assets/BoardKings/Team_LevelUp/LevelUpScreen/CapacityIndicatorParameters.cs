namespace BoardKings.GUI.LevelUp
{
	public struct CapacityIndicatorParameters
	{
		/// <summary>
		/// The new capacity. Need for calculating percentage for the PropertyBar.
		/// </summary>
		public long NewCapacity;
		/// <summary>
		/// The old capacity. Need for the PropertyBar.
		/// </summary>
		public long OldCapacity;
		/// <summary>
		/// The current amount of the given stat.
		/// </summary>
		public long CurrentAmount;
	}
}
