using Newtonsoft.Json;

namespace MideRel.Facebook.DataTypes.Json {
	/// <summary>
	/// %Facebook graph API picture type.
	/// </summary>
	public class FacebookPicture {
		/// <summary>
		/// To convert to string template.
		/// </summary>
		private const string TO_STRING_FORMAT = "Is Silhouette: {0} Url: {1}";

		/// <summary>
		/// Initializes a new instance of the <see cref="FacebookPicture"/> class.
		/// </summary>
		public FacebookPicture() {
		}

		/// <summary>
		/// Gets or sets the data for the picture.
		/// </summary>
		/// <value>The data for the picture.</value>
		[JsonProperty(PropertyName = "data")]
		public FacebookPictureData Data { get; set; }
		
		/// <summary>
		/// Converts to string.  This exists for debug purposes.
		/// </summary>
		/// <returns>The string representation of the picture.</returns>
		public override string ToString() {
			if (Data == null) {
				return string.Empty;
			}
			return string.Format(TO_STRING_FORMAT, Data.IsSilhouette, Data.Url);
		}
	}

	/// <summary>
	/// %Facebook graph API picture data type.
	/// </summary>
	public class FacebookPictureData {
		/// <summary>
		/// Initializes a new instance of the <see cref="FacebookPictureData"/> class.
		/// </summary>
		public FacebookPictureData() {
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is silhouette.
		/// </summary>
		/// <value><c>true</c> if this instance is silhouette; otherwise, <c>false</c>.</value>
		[JsonProperty(PropertyName = "is_silhouette")]
		public bool IsSilhouette { get; set; }

		/// <summary>
		/// Gets or sets the URL.
		/// </summary>
		/// <value>The URL.</value>
		[JsonProperty(PropertyName = "url")]
		public string Url { get; set; }
	}
}
