/*
 * Holds five named materials plus AvatarType-keyed lookups for an epic map material and for large
 * and small particle GameObjects. Using the indexer on a missing avatar type throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using BoardKings.Player;
using UnityEngine;

namespace BoardKings.Themes.Data
{
	public class FixedMaterialsData
	{
		public Material FixedMap { get; set; }
		public Material FixedMatcapGlass { get; set; }
		public Material FixedMatcapMetal { get; set; }
		public Material FixedMatcapGold { get; set; }
		public Material FixedTransparentGlass { get; set; }

		public Dictionary<AvatarType, Material> FixedAvatarMapEpic { get; set; }
		
		public Dictionary<AvatarType, GameObject> FixedAvatarParticle { get; set; }
        public Dictionary<AvatarType, GameObject> FixedAvatarSmallParticle { get; set; }

	}
}
