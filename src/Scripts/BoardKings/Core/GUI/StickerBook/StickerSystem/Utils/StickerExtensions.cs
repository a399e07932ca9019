/*
 * Holds helpers that turn sticker rarities into levels and style ids, choose pack skins and
 * sticker styles from configured arrays, and load fallback assets from Resources. Lookups by id
 * fall back through one or two matching rules and then to the first element of the array.
 */
using System;
using BoardKings.StickerSystem;
using BoardKings.GUI.StickerBook.Model;
using MideRel.Extensions;
using UnityEngine;
using Utils;
using Range = Utils.Range;

namespace BoardKings.GUI.StickerBook
{
	public static class StickerExtensions
	{
		public const string FALLBACK_BASIC_SKIN = "Basic";
		private const string FALLBACK_NICE_SKIN = "Nice";
		private const string FALLBACK_SUPER_SKIN = "Super";

		private const string FALLBACK_FRAME_PATH = "StickerBook/Fallback/Frame";
		private const string FALLBACK_PACK_INDICATOR_PATH = "StickerBook/Fallback/PackIndicator";
		private const string FALLBACK_PACK_MATERIAL_PATH = "StickerBook/Fallback/PackMaterial";
		private const string FALLBACK_PACK_ON_TILE_MATERIAL_PATH = "StickerBook/Fallback/CardPack_Board_MatCap";
		private const string FALLBACK_TUTORIAL_ASSETS = "StickerBook/Fallback/Tutorial";

		private static readonly Range FallbackBasicRange = new Range { StartValue = 0, EndValue = 3 };
		private static readonly Range FallbackNiceRange = new Range { StartValue = 3, EndValue = 7 };

		/// <summary>
		/// Shifts the enum value up by one, so the enum member with value 0 becomes level 1.
		/// </summary>
		public static int ToLevel(this StickerRarityType rarity)
		{
			return (int)rarity + 1;
		}

		/// <summary>
		/// A missing rarity gives level 0, below every real rarity.
		/// </summary>
		public static int ToLevel(this StickerRarityType? rarity)
		{
			if(rarity.HasValue) return (int)rarity.Value + 1;
			return 0;
		}

		/// <summary>
		/// Only three rarities have their own style names. Every other rarity uses its enum name as
		/// the style id.
		/// </summary>
		public static string ToStyle(this StickerRarityType rarity)
		{
			switch(rarity)
			{
				case StickerRarityType.Star_1: return "Common";
				case StickerRarityType.Star_2: return "Rare";
				case StickerRarityType.Star_5: return "Legendary";
			}
			return rarity.ToString();
		}

		/// <summary>
		/// An empty or null array gives a new default skin instead of null.
		/// </summary>
		public static StickerPackSkin GetSkinByCount(this StickerPackSkin[] skins, int stickerCount)
		{
			if(skins.IsNullOrEmpty())
			{
				return new StickerPackSkin();
			}
			// The sticker count picks the skin id: 0 to 3 gives Basic, 4 to 7 gives Nice, and 8 or
			// more gives Super. For example, a count of 5 looks for "Nice". When no skin has that
			// id, the first skin is returned.
			var skinName = stickerCount < 4 ? FALLBACK_BASIC_SKIN : stickerCount < 8 ? FALLBACK_NICE_SKIN : FALLBACK_SUPER_SKIN;
			foreach(var skin in skins)
			{
				if(skin.SkinId == skinName)
				{
					return skin;
				}
			}
			return skins[0];
		}
		
		public static StickerPackSkin GetSkinById(this StickerPackSkin[] skins, string packSkinId)
		{
			if(skins.IsNullOrEmpty())
			{
				return null;
			}
			foreach(var skin in skins)
			{
				// A skin counts only if it also has an indication sprite; otherwise the search
				// goes on and can end in null.
				if(skin.SkinId == packSkinId && skin.IndicationSprite != null)
				{
					return skin;
				}
			}
			return null;
		}

		public static StickerStyle GetProperStyle(this StickerStyle[] styles, StickerViewModel sticker)
		{
			// The sticker's explicit style id is tried first, then the style named after its
			// rarity, then the first style.
			foreach(var style in styles)
			{
				if(style.Id == sticker.Definition.StickerStyle)
				{
					return style;
				}
			}
			foreach(var style in styles)
			{
				if(style.Id == sticker.Definition.Rarity.ToStyle())
				{
					return style;
				}
			}
			return styles[0];
		}

		public static Sprite GetFallbackPackIndicator()
		{
			// Unity's Resources.Load returns null when nothing is found at the path, so callers of
			// these loaders can get null.
			return Resources.Load<Sprite>(FALLBACK_PACK_INDICATOR_PATH);
		}

		public static Color GetFallbackPackTextColor()
		{
			return new Color32(2, 135, 163, 255);
		}

		public static Material GetFallbackPackMaterial()
		{
			return Resources.Load<Material>(FALLBACK_PACK_MATERIAL_PATH);
		}

		public static Material GetFallbackPackOnTileMaterial()
		{
			return Resources.Load<Material>(FALLBACK_PACK_ON_TILE_MATERIAL_PATH);
		}

		public static StickerAlbumTutorialAssets GetFallbackTutorialAssets()
		{
			return Resources.Load<StickerAlbumTutorialAssets>(FALLBACK_TUTORIAL_ASSETS);
		}

		public static StickerStyleFlat GetFallbackStickerStyleFlat()
		{
			// The fallback flat style only has its frame set; every other field keeps its default.
			return new StickerStyleFlat
			{
				Frame = Resources.Load<Sprite>(FALLBACK_FRAME_PATH)
			};
		}

		public static StickerStyleFlat GetProperStyleFlat(this StickerStyleFlat[] styles, StickerViewModel sticker)
		{
			// A null or empty array gives the fallback frame style, so callers never get null
			// here.
			if(styles.IsNullOrEmpty())
			{
				return GetFallbackStickerStyleFlat();
			}
			foreach(var style in styles)
			{
				if(style.Id == sticker.Definition.StickerStyle)
				{
					return style;
				}
			}
			foreach(var style in styles)
			{
				if(style.Id == sticker.Definition.Rarity.ToStyle())
				{
					return style;
				}
			}
			return styles[0];
		}
	}
}
