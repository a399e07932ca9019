/*
 * Extension and helper methods that translate between BKResource bundles of energy, keys and
 * premium currency, shop PurchaseItemType values, bundle categories, and the
 * ResourceChangeIndicator types used by the UI. The single-type lookups pick the first positive
 * field in the order energy, keys, premium, so a resource holding several amounts is reported as
 * energy first. ToParts splits a resource into typed parts, and ToPartsMap and MainResourcePart
 * build on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.GUI;
using ResourceChangeIndicator = BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.Shop;
using MideRel.Extensions;

namespace BoardKings.Utils
{
	public static class BKResourceUtils
	{
		/// <summary>
		/// Falls back to Keys when no field is positive, so an empty resource reads as keys.
		/// </summary>
		public static PurchaseItemType GetPurchaseItemType(this BKResource prize)
		{
			if(prize.Energy > 0)
			{
				return PurchaseItemType.Energy;
			}

			if(prize.Keys > 0)
			{
				return PurchaseItemType.Keys;
			}

			if(prize.PremiumCurrency > 0)
			{
				return PurchaseItemType.Premium;
			}

			return PurchaseItemType.Keys;
		}

		/// <summary>
		/// Uses the same priority and Keys fallback as GetPurchaseItemType, reporting premium
		/// currency as Gems.
		/// </summary>
		public static ResourceChangeIndicator.ResourceType GetResourceChangeType(this BKResource prize)
		{
			if(prize.Energy > 0)
			{
				return ResourceChangeIndicator.ResourceType.Energy;
			}

			if(prize.Keys > 0)
			{
				return ResourceChangeIndicator.ResourceType.Keys;
			}

			if(prize.PremiumCurrency > 0)
			{
				return ResourceChangeIndicator.ResourceType.Gems;
			}

			return ResourceChangeIndicator.ResourceType.Keys;
		}

		/// <summary>
		/// Only positive amounts get entries, so an empty resource gives an empty dictionary.
		/// </summary>
		public static Dictionary<ResourceChangeIndicator.ResourceType, long> GetAmountByResourceTypeDictionary(BKResource prize)
		{
			var dictionary = new Dictionary<ResourceChangeIndicator.ResourceType, long>();

			if (prize.Energy > 0)
			{
				dictionary[ResourceChangeIndicator.ResourceType.Energy] = (long) prize.Energy;
			}

			if (prize.Keys > 0)
			{
				dictionary[ResourceChangeIndicator.ResourceType.Keys] = prize.Keys;
			}
			if (prize.PremiumCurrency > 0)
			{
				dictionary[ResourceChangeIndicator.ResourceType.Gems] = (long) prize.PremiumCurrency;
			}

			return dictionary;
		}

		/// <summary>
		/// Any value without a case here maps to Blank.
		/// </summary>
		public static ResourceChangeIndicator.ResourceType GetResourceChangeTypeFromPurchaseItemType(this PurchaseItemType type)
		{
			switch (type)
			{
				case PurchaseItemType.Avatar:
					return ResourceChangeIndicator.ResourceType.Avatar;
				case PurchaseItemType.Cop:
					return ResourceChangeIndicator.ResourceType.Cops;
				case PurchaseItemType.Dice:
					return ResourceChangeIndicator.ResourceType.Dice;
				case PurchaseItemType.Energy:
					return ResourceChangeIndicator.ResourceType.Energy;
				case PurchaseItemType.Keys:
					return ResourceChangeIndicator.ResourceType.Keys;
				case PurchaseItemType.Premium:
					return ResourceChangeIndicator.ResourceType.Gems;
				case PurchaseItemType.Juice:
					return ResourceChangeIndicator.ResourceType.JuiceItem;
				default:
					return ResourceChangeIndicator.ResourceType.Blank;
			}
		}

		/// <summary>
		/// Follows the same energy, keys, premium priority, but returns 0 when nothing is positive,
		/// where GetPurchaseItemType would report Keys.
		/// </summary>
		public static long GetPurchaseItemAmount(this BKResource prize)
		{
			if (prize.Energy > 0)
			{
				return prize.Energy;
			}

			if (prize.Keys > 0)
			{
				return prize.Keys;
			}

			if (prize.PremiumCurrency > 0)
			{
				return prize.PremiumCurrency;
			}

			return 0;
		}

		/// <summary>
		/// Sets only the field matching itemType: energy and premium go through the BKResource long
		/// setters, keys are assigned directly, and any other type gives an empty resource.
		/// </summary>
		public static BKResource GetPurchasedItemResources(PurchaseItemType itemType, long amount)
		{
			var offeredAmount = new BKResource();
			switch (itemType)
			{
				case PurchaseItemType.Energy:
					offeredAmount.SetLongEnergySafe(amount);
					break;
				case PurchaseItemType.Keys:
					offeredAmount.Keys = amount;
					break;
				case PurchaseItemType.Premium:
					offeredAmount.SetLongPremiumSafe(amount);
					break;
				default:
					break;
			}

			return offeredAmount;
		}

		/// <summary>
		/// Copies the one field selected by itemType into a new resource; other types give an empty
		/// resource.
		/// </summary>
		public static BKResource GetResourceFromResources(BKResource resource, PurchaseItemType itemType)
		{
			var offeredAmount = new BKResource();
			switch (itemType)
			{
				case PurchaseItemType.Energy:
					offeredAmount.Energy = resource.Energy;
					break;
				case PurchaseItemType.Keys:
					offeredAmount.Keys = resource.Keys;
					break;
				case PurchaseItemType.Premium:
					offeredAmount.PremiumCurrency = resource.PremiumCurrency;
					break;
			}

			return offeredAmount;
		}

		/// <summary>
		/// Keys are ignored, so a keys-only or empty resource is Unknown.
		/// </summary>
		public static BundleType GetBundleType(this BKResource offeredAmount)
		{
			BundleType bundleType = BundleType.Unknown;
			if (offeredAmount.Energy > 0 && offeredAmount.PremiumCurrency > 0)
			{
				bundleType = BundleType.GemsAndRolls;
			}
			else if (offeredAmount.Energy > 0)
			{
				bundleType = BundleType.RollsOnly;
			}
			else if (offeredAmount.PremiumCurrency > 0)
			{
				bundleType = BundleType.GemsOnly;
			}
			return bundleType;
		}

		/// <summary>
		/// Parts come out in the order keys, gems, energy, each only when its amount is positive,
		/// so every type appears at most once.
		/// </summary>
		public static List<BKResourcePart> ToParts(this BKResource resource)
		{
			var partsList = new List<BKResourcePart>();

			if (resource.Keys > 0)
			{
				partsList.Add(new BKResourcePart
				{
					Type = ResourceChangeIndicator.ResourceType.Keys,
					Amount = resource.Keys
				});
			}

			if (resource.PremiumCurrency > 0)
			{
				partsList.Add(new BKResourcePart
				{
					Type = ResourceChangeIndicator.ResourceType.Gems,
					Amount = resource.PremiumCurrency
				});
			}

			if (resource.Energy > 0)
			{
				partsList.Add(new BKResourcePart
				{
					Type = ResourceChangeIndicator.ResourceType.Energy,
					Amount = resource.Energy
				});
			}

			return partsList;
		}

		/// <summary>
		/// Dictionary.Add would throw on a repeated type, which ToParts never produces.
		/// </summary>
		public static Dictionary<ResourceChangeIndicator.ResourceType, BKResourcePart> ToPartsMap(this BKResource resource)
		{
			var partsList = resource.ToParts();
			var partsMap = new Dictionary<ResourceChangeIndicator.ResourceType, BKResourcePart>();
			foreach (var part in partsList)
			{
				partsMap.Add(part.Type, part);
			}
			return partsMap;
		}

		/// <summary>
		/// Returns the part with the largest amount. OrderByDescending is stable, so ties go to the
		/// earlier part in ToParts order: 20 gems and 20 energy gives gems. A resource with no
		/// positive field yields BKResourcePart.Zero.
		/// </summary>
		public static BKResourcePart MainResourcePart(this BKResource resource)
		{
			var partsList = resource.ToParts();
			return partsList.IsNullOrEmpty() ? BKResourcePart.Zero :
					partsList.Count == 1 ? partsList[0] :
					partsList.OrderByDescending(part => part.Amount).First();
		}
	}
}
