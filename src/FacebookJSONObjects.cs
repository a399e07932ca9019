using Newtonsoft.Json;

namespace MideRel.Facebook.DataTypes.Json {
	/// <summary>
	/// %Facebook graph API location type.
	/// </summary>
	public class FacebookLocationData {
		/// <summary>
		/// Initializes a new instance of the <see cref="FacebookLocationData"/> class.
		/// </summary>
		public FacebookLocationData() {
		}

		/// <summary>
		/// Gets or sets the name of the city.
		/// </summary>
		/// <value>The name of the city.</value>
		[JsonProperty(PropertyName = "city")]
		public string City { get; set; }

		/// <summary>
		/// Gets or sets the name of the country.
		/// </summary>
		/// <value>The name of the country.</value>
		[JsonProperty(PropertyName = "country")]
		public string Country { get; set; }

		/// <summary>
		/// Gets or sets the country code.
		/// </summary>
		/// <value>The country code.</value>
		[JsonProperty(PropertyName = "country_code")]
		public string CountryCode { get; set; }

		/// <summary>
		/// Gets or sets the name of the state.
		/// </summary>
		/// <value>The name of the state.</value>
		[JsonProperty(PropertyName = "state")]
		public string State { get; set; }
		
		/// <summary>
		/// Gets or sets the name of the region.
		/// </summary>
		/// <value>The name of the region.</value>
		[JsonProperty(PropertyName = "region")]
		public string Region { get; set; }
	}
}
