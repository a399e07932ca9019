/*
 * Base for avatar and box analytics events. The constructor turns the box type, theme, utility
 * reward and optional avatar details into string and number properties for the JSON. Personalized
 * boxes are labelled "Personalized" whatever their box type. Utility reward details are filled
 * only for Utility boxes, and avatar fields only when avatar data is given.
 */
using System.ComponentModel;
using BoardKings.Economy;
using BoardKings.Gatcha;
using BoardKings.Timing;
using Newtonsoft.Json;
using BoardKings.Analytics.Events;

namespace  BoardKings.Analytics.Events
{
	public abstract class BaseBKAnalyticsAvatarData : BaseBKAnalyticsSessionEvent
	{
		private const string ANALYTICS_PERSONALIZED_BOX_NAME = "Personalized";

		private const string ANALYTICS_UTILITY_ITEM_KEYS_NAME = "Coins";
		private const string ANALYTICS_UTILITY_ITEM_ENERGY_NAME = "Rolls";
		private const string ANALYTICS_UTILITY_ITEM_COP_NAME = "Police";



		public BaseBKAnalyticsAvatarData (string eventName, GatchaBoxType gatchaBoxType, bool isPersonalized, string themeId, PurchaseItemType itemUtilityType, int itemUtilityAmount, BKAnalyticsAvatarData analyticsAvatarData) : base (eventName)

		{
			if (isPersonalized)
			{
				ItemType = ANALYTICS_PERSONALIZED_BOX_NAME;
			}
			else
			{
				ItemType = gatchaBoxType.ToString ();
			}

			ThemeId = themeId;

			if (gatchaBoxType == GatchaBoxType.Utility) {
				// Only Energy, Keys and Cop get a label. Any other item type leaves
				// ItemUtilityType null, so it is dropped from the JSON while ItemUtilityAmount is
				// still set. Example: Energy with amount 10 gives "Rolls" and 10.
				switch (itemUtilityType) {
				case PurchaseItemType.Energy:
					ItemUtilityType = ANALYTICS_UTILITY_ITEM_ENERGY_NAME;
					break;
				case PurchaseItemType.Keys:
					ItemUtilityType = ANALYTICS_UTILITY_ITEM_KEYS_NAME;
					break;

				case PurchaseItemType.Cop:
					ItemUtilityType = ANALYTICS_UTILITY_ITEM_COP_NAME;
					break;
				}
				ItemUtilityAmount = itemUtilityAmount;
			}



			// Without avatar data these stay null or 0. AvatarSize has no DefaultValue, but 0
			// still matches the int default, so it is omitted too.
			if (analyticsAvatarData != null) {			
				AvatarId = analyticsAvatarData.AvatarName;	
				AvatarType = analyticsAvatarData.AvatarType.ToString ();
				AvatarSize = analyticsAvatarData.AvatarSize;
				AvatarTheme = analyticsAvatarData.AvatarThemeName;
				AvatarRarity = analyticsAvatarData.AvatarRarity.ToString ();
			}
		}

		public string ItemType { get; private set; }


		[DefaultValue (null)]
		public string ItemUtilityType { get; private set; }

		[DefaultValue (0)]
		public int ItemUtilityAmount { get; private set; }

		/// <summary>
		/// Serialized as ThemeID here and as AvatarID below, not under the property names.
		/// </summary>
		[JsonProperty ("ThemeID")]
		[DefaultValue (null)]
		public string ThemeId { get; private set; }

		[JsonProperty ("AvatarID")]
		public string AvatarId { get; private set; }

		public string AvatarType { get; private set; }

		public int AvatarSize { get; private set; }

		[DefaultValue (null)]
		public string AvatarTheme { get; private set; }

		[DefaultValue (null)]
		public string AvatarRarity { get; private set; }
	}
}
