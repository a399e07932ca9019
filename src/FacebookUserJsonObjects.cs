using System;
using MideRel.Facebook.DataTypes.Permissions;
using Newtonsoft.Json;

namespace MideRel.Facebook.DataTypes.Json {
	/// <summary>
	/// A friend of the user, as the graph API returns it.
	/// </summary>
	public class FacebookFriend {
		[JsonProperty(PropertyName = "id")]
		public string ScopedId { get; set; }

		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }

		[JsonProperty(PropertyName = "picture")]
		public FacebookPicture PictureData { get; set; }
	}

	/// <summary>
	/// The user's location (a page) and its address data.
	/// </summary>
	public class FacebookLocation {
		[JsonProperty(PropertyName = "location")]
		public FacebookLocationData LocationData { get; set; }
	}

	/// <summary>
	/// The user's age range.
	/// </summary>
	public class FacebookAgeRange {
		[JsonProperty(PropertyName = "min")]
		public string Min { get; set; }

		[JsonProperty(PropertyName = "max")]
		public string Max { get; set; }
	}

	/// <summary>
	/// The permissions of the user and their status.
	/// </summary>
	public class FacebookPermissionCollection {
		[JsonProperty(PropertyName = "data")]
		public FacebookPermission[] Permissions { get; set; }

		public bool IsPermissionGranted(FacebookPermissionName permissionName) {
			return Permissions != null && Array.Exists(Permissions, p => p.PermissionName == permissionName && p.Status == FacebookPermissionStatus.granted);
		}
	}
}
