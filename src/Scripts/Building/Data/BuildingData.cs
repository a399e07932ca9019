/*
 * Holds a building's serializable state: type, current and highest level, skin, damage, occupant
 * and landmark. It also provides cloning, field-by-field comparison and a compact string used in
 * log messages.
 */
using System;
using BoardKings.Player;

namespace BoardKings.Building
{
	[Serializable]
	public class BuildingData
	{
		private byte _level;

		public BuildingType Type { get; set; }

		public byte Level
		{
			get { return _level; }
			// The setter only ever raises HighestLevel: setting 5 and then 2 leaves HighestLevel
			// at 5.
			set
			{
				_level = value;
				if (value > HighestLevel)
				{
					HighestLevel = value;
				}
			}
		}

		// the level the building had before it was damaged or destroyed; a repair brings it back
		public byte HighestLevel { get; set; }

		public int LogicalLevel { get; set; }

		public byte SkinVariation { get; set; }

		public bool IsDamaged { get; set; }

		public BasePublicPlayer OccupiedBy { get; set; }

		public int? LandmarkId { get; set; }

		public bool IsDestroyed()
		{
			// A level 0 building counts as destroyed only when it is also damaged.
			return IsDamaged && Level == 0;
		}

		public BuildingData Clone()
		{
			// HighestLevel is assigned before Level, so the Level setter leaves the clone's
			// HighestLevel at least equal to its Level. OccupiedBy gets its own copy.
			return new BuildingData
			{
				Type = Type,
				HighestLevel = HighestLevel,
				Level = Level,
				LogicalLevel = LogicalLevel,
				SkinVariation = SkinVariation,
				IsDamaged = IsDamaged,
				OccupiedBy = OccupiedBy == null ? null : OccupiedBy.CloneAsPublicBasePlayer(),
				LandmarkId = LandmarkId
			};
		}

		public bool IsEquivalent(BuildingData other)
		{
			return other != null && Type == other.Type && Level == other.Level && HighestLevel == other.HighestLevel &&
			       LogicalLevel == other.LogicalLevel && SkinVariation == other.SkinVariation &&
			       IsDamaged == other.IsDamaged && OccupiedBy == other.OccupiedBy && LandmarkId == other.LandmarkId;
		}

		public string GetDataString()
		{
			// HighestLevel, LogicalLevel and LandmarkId are left out, so buildings differing only
			// in those give the same string.
			return string.Format("#{0},{1},{2},{3},{4}#", IsDamaged, Level,
				OccupiedBy == null ? null : OccupiedBy.GetDataString(), SkinVariation, Type);
		}
	}
}
