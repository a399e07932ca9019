/*
 * Partial resource update, sent to the server and passed between the admin panel and the command.
 * Each field is nullable, and null means unchanged. Nulls are dropped from the JSON, so only the
 * fields that are set go out, under the short names k, p and e.
 */
using BoardKings.Economy;
using Newtonsoft.Json;

namespace BoardKings.GUI.AdminPanel.Communication.ServerObjects
{
	public class PlayerResourcesFieldModel
	{
		[JsonProperty( "k", NullValueHandling = NullValueHandling.Ignore )]
		public long? Keys{ get; set;}
		
		[JsonProperty( "p", NullValueHandling = NullValueHandling.Ignore )]
		public int? Gems{ get; set;}
		
		[JsonProperty( "e", NullValueHandling = NullValueHandling.Ignore )]
		public int? Rolls{ get; set;}

		public bool IsValid()
		{
			return this.Keys != null
			       || this.Gems != null
			       || this.Rolls != null;
		}
		
		/// <summary>
		/// Never overwrites a field that is already set: with Keys 500 and defaults 1000, 20 and
		/// 30, the result is 500, 20 and 30.
		/// </summary>
		public void PopulateDefaults(
			long? keys = null,
			int? gems = null,
			int? rolls = null)
		{
			if (this.Keys == null && keys != null)
			{
				this.Keys = keys;
			}
			
			if (this.Gems == null && gems != null)
			{
				this.Gems = gems;
			}
			
			if (this.Rolls == null && rolls != null)
			{
				this.Rolls = rolls;
			}
		}

		public override string ToString()
		{
			return $"keys {this.Keys} Gems {this.Gems} Rolls {this.Rolls}";
		}

		/// <summary>
		/// Missing fields become 0 here, whereas the command keeps the model's values for them.
		/// </summary>
		public BKResource ToResources()
		{
			var result = new BKResource
			{
				Keys = this.Keys ?? 0,
				PremiumCurrency = this.Gems ?? 0,
				Energy = this.Rolls ?? 0
			};

			return result;
		}
		
		public static PlayerResourcesFieldModel CreatePlayerResources(
			long? keys = null, 
			int? gems = null, 
			int? rolls = null)
		{
			return new PlayerResourcesFieldModel
			{
				Keys = keys,
				Gems = gems,
				Rolls = rolls
			};
		}
	}
}
