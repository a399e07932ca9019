/*
 * Builds a login result from an SDK access token and the declined and granted permission name
 * strings. Each name becomes a FacebookPermission carrying its status.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using MideRel.Facebook.DataTypes.Json;
using MideRel.Facebook.DataTypes.Permissions;

namespace MideRel.Facebook.DataTypes.SdkCallResults {
	/// <summary>
	/// Result of a login: the access token it gave, and the permissions the user granted and declined.
	/// </summary>
	public class FacebookSdkLoginResult : FacebookSdkResult {
		/// <summary>
		/// The base gets null instead of an IResult, so Canceled and IsValid are overridden to
		/// depend on the token alone.
		/// </summary>
		public FacebookSdkLoginResult(AccessToken accessToken, string[] declinedPermissions = null, string[] grantedPermissions = null)
				: base(null) {
			AccessToken = accessToken;
			DeclinedPermissions = ToPermissions(declinedPermissions, FacebookPermissionStatus.declined);
			// Granted permissions are wrapped in the same collection type as the graph API's
			// permission list, so IsPermissionGranted works on them; declined ones stay a plain
			// list.
			GrantedPermissions = new FacebookPermissionCollection {
				Permissions = ToPermissions(grantedPermissions, FacebookPermissionStatus.granted).ToArray()
			};
		}

		public AccessToken AccessToken { get; private set; }

		public List<FacebookPermission> DeclinedPermissions { get; private set; }

		public FacebookPermissionCollection GrantedPermissions { get; private set; }

		public bool HasDeclinedPermissions {
			get { return DeclinedPermissions.Count > 0; }
		}

		/// <summary>
		/// A token with an empty TokenString is neither canceled nor valid.
		/// </summary>
		public override bool IsValid {
			get { return AccessToken != null && !string.IsNullOrEmpty(AccessToken.TokenString); }
		}

		public override bool Canceled {
			get { return AccessToken == null; }
		}

		/// <summary>
		/// Null input gives an empty list. Each name adds one entry: an unknown name such as "xyz"
		/// becomes Invalid, and a numeric string parses to that underlying value.
		/// </summary>
		private static List<FacebookPermission> ToPermissions(string[] permissionNames, FacebookPermissionStatus status) {
			var permissions = new List<FacebookPermission>();
			foreach (string permissionName in permissionNames ?? new string[0]) {
				FacebookPermissionName name;
				if (!Enum.TryParse(permissionName, out name)) {
					name = FacebookPermissionName.Invalid;
				}
				permissions.Add(new FacebookPermission { PermissionName = name, Status = status });
			}
			return permissions;
		}
	}
}
