/*
 * Holds scene references and tunables for a chest reward view: animator, landmark container, chest
 * renderers, icon sprites, a vertical animation offset, and textures per prize type.
 */
using BoardKings.MissonQuest;
using UnityEngine;

namespace BoardKings.Platformer
{
	public class PlatformerChestRewardProxy : MonoBehaviour
	{
		/// <summary>
		/// Pairs a prize type with the texture shown for it.
		/// </summary>
		[System.Serializable]
		public class PrizeVisualConfig
		{
			public MissionQuestPrizeType MissionPrizeType;
			public Texture2D Texture;
		}

		public Animator Animator;
		public Transform LandmarkContainer;
		public MeshRenderer[] ChestParts;
		public PrizeVisualConfig[] VisualConfigurations;
		public Sprite ResourceIconKey;
		public Sprite ResourceIconRoll;
		public Sprite ResourceIconGem;
		public float RewardIndicationYAnimationDelta;
    }
}
