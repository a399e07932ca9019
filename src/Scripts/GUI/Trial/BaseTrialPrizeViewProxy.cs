/*
 * Serializable styling for one kind of resource reward: the PurchaseItemType it applies to, its
 * text, outline and shadow colors, and its icon sprite.
 */
using System;
using BoardKings.Economy;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.GUI.Trial
{
	[Serializable]
	public class ResourceRewardConfiguration
	{
		public PurchaseItemType RewardType;
		public Color TextColor;
		public Color OutlineColor;
		public Color ShadowColor;
		public Sprite IconSprite;
	}
}
