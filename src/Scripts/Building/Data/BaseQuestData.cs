/*
 * Serializable quest state for a building, held as settable properties with no logic of their own.
 * Subclasses can override IsOccupied.
 */
using BoardKings.Economy;
using Newtonsoft.Json;
using System;

namespace BoardKings.Building
{
	[Serializable]
	public class BaseQuestData
	{
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public byte BuildingIndexToUpgrade { get; set; }

		public BKResource NewPassByValue { get; set; }
		public BKResource CurrentPassByValue { get; set; }
		public BKResource Price { get; set; }
		/// <summary>
		/// Nullable, unlike Price, so these gem costs can be absent.
		/// </summary>
		public BKResource? FullGemPrice { get; set; }
		public BKResource? ReleaseOccupiedWithGems { get; set; }
		
		public QuestType QuestType { get; set; }
		
		public int CurrentProgress { get; set; }
		public int TargetProgress { get; set; }
		public int QuestItemsRequired { get; set; }
		public int QuestItemsBalance { get; set; }

		public bool Enabled { get; set; }

		/// <summary>
		/// Nothing in this class sets IsOccupied. BuildingOccupiedData overrides it to return true.
		/// </summary>
		public virtual bool IsOccupied { get; private set; }
		
		public QuestState State { get; set; }
	}
}
