/*
 * Maps purchase item types and resource types to shop sections, currency display names and
 * colours. Both colour methods parse the same hex constants through ColorUtility, so a purchase
 * type and its matching resource type get the same colour.
 */
using BoardKings.Economy;
using BoardKings.GUI;
using ResourceChangeIndicator = BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.Shop;
using UnityEngine;

namespace BoardKings.Utils.GUI
{
	public static class PurchaseItemTypeExtenstions
	{
		/// <summary>
		/// These are hex strings for ColorUtility.TryParseHtmlString. The sticker pack colour is
		/// used only by ResourceColor, not by ItemColor.
		/// </summary>
		public const string PREMIUM_COLOR_HEX = "#BD0DB7";
		public const string KEYS_COLOR_HEX = "#DB5F00";
		public const string ENERGY_COLOR_HEX = "#396276";
		public const string STICKER_PACK_COLOR_HEX = "#d95d00";

		public static ShopSectionType ToSectionType(this PurchaseItemType? purchaseItemType)
		{
			// A null type, and any type other than Premium, Keys or Energy, maps to the Beggining
			// section.
			if (purchaseItemType == null)
			{
				return ShopSectionType.Beggining;
			}

			switch (purchaseItemType.Value)
			{
				case PurchaseItemType.Premium:
					return ShopSectionType.Premium;
				case PurchaseItemType.Keys:
					return ShopSectionType.Keys;
				case PurchaseItemType.Energy:
					return ShopSectionType.Energy;
				default:
					return ShopSectionType.Beggining;
			}
		}

		// The name of the item's currency as the texts show it.
		public static string GetTypeCurrency(this PurchaseItemType purchaseItemType)
		{
			switch (purchaseItemType)
			{
				case PurchaseItemType.Premium:
					return "Gems";
				case PurchaseItemType.Keys:
					return "Coins";
				case PurchaseItemType.Energy:
					return "Rolls";
				// Other types fall back to the enum member's name.
				default:
					return purchaseItemType.ToString();
			}
		}

		public static Color ItemColor(this PurchaseItemType purchaseItemType)
		{
			// Types without a case return transparent Color.clear, while ResourceColor falls back
			// to white.
			var newColor = Color.clear;
			switch (purchaseItemType)
			{
				case PurchaseItemType.Premium:
					ColorUtility.TryParseHtmlString(PREMIUM_COLOR_HEX, out newColor);
					break;
				case PurchaseItemType.Keys:
					ColorUtility.TryParseHtmlString(KEYS_COLOR_HEX, out newColor);
					break;
				case PurchaseItemType.Energy:
					ColorUtility.TryParseHtmlString(ENERGY_COLOR_HEX, out newColor);
					break;
			}

			return newColor;
		}

		public static Color ResourceColor(this ResourceChangeIndicator.ResourceType resource)
		{
			var newColor = Color.white;
			switch (resource)
			{
				case ResourceChangeIndicator.ResourceType.Gems:
					ColorUtility.TryParseHtmlString(PREMIUM_COLOR_HEX, out newColor);
					break;
				case ResourceChangeIndicator.ResourceType.Keys:
					ColorUtility.TryParseHtmlString(KEYS_COLOR_HEX, out newColor);
					break;
				case ResourceChangeIndicator.ResourceType.Energy:
					ColorUtility.TryParseHtmlString(ENERGY_COLOR_HEX, out newColor);
					break;
				case ResourceChangeIndicator.ResourceType.StickerPack:
					ColorUtility.TryParseHtmlString(STICKER_PACK_COLOR_HEX, out newColor);
					break;
			}

			return newColor;
		}
	}
}
