/*
 * Base for in-session events. Its public fields carry the player's session counters and balances
 * into the JSON, and keys registered at run time are merged into the MixPanel dictionary, which
 * the Google Cloud path reuses.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;



namespace BoardKings.Analytics.Events
{
	public abstract class BaseBKAnalyticsSessionEvent : BaseBKAnalyticsEvent
	{
		public int SessionNumber;
		public int EventNumber;
		public string PlayerName;
		[DefaultValue (null)]
		public string FacebookUserPublicID;
		[DefaultValue(0)]
		public long CashBalance;
		[DefaultValue(0)]
		public long CoinsBalance;
		public long PopulationBalance;
		public long GemBalance;
		public int RollBalance;
		[DefaultValue (0)]
		public int PoliceBalance;
		public int PLevel;
		public int BoardLevel;
		[DefaultValue (0)]
		[JsonProperty ("Fixes_Left")]
		public int FixesLeft;
		[JsonProperty ("Occupied_Buildings")]
		[DefaultValue (0)]
		public int OccupiedBuildings;
		[JsonProperty ("Meter_Left")]
		[DefaultValue (0)]
		public int MeterLeft;

		[JsonProperty ("CurrentAvatarID")]
		public string CurrentAvatarId;
		[JsonProperty ("CurrentThemeID ")]
		public string CurrentThemeId;

		[DefaultValue (null)]
		public bool? IsOrganic;
		[DefaultValue (null)]
		public string AppsFlyerId;
		[DefaultValue(false)]
		public bool IsOnTutorial = false;		
		[DefaultValue (null)]
		[JsonProperty ("Ads_Media_Source")]
		public string AdsMediaSource;
		[DefaultValue (null)]
		public string CurrentSale;
		[DefaultValue (0)]
		public int SaleTimeLeft;

		/// <summary>
		/// Private, so the JSON serializer never writes it; its entries reach the output only
		/// through the merge in MixPanelDictionaryRepresentation.
		/// </summary>
		private readonly Dictionary<string,object> _dynamicSuperProperties = new Dictionary<string, object> ();


		public BaseBKAnalyticsSessionEvent (string eventName) : base (eventName)
		{}
		
		/// <summary>
		/// Registering the same key again replaces the earlier value.
		/// </summary>
		public void RegisterDynamicSuperProperty(string key, object value)
		{
			_dynamicSuperProperties [key] = value;
		}
		
		public override Dictionary <string,object> MixPanelDictionaryRepresentation ()
		{
			Dictionary<string,object> dictionary = base.MixPanelDictionaryRepresentation ();
			// Runs after serialization, so a dynamic key that matches a serialized name overrides
			// that field's value.
			foreach(KeyValuePair<string,object> keyValPair in _dynamicSuperProperties) 
			{
				dictionary[keyValPair.Key] = keyValPair.Value;
			}
			return dictionary;
		}
	}
}
