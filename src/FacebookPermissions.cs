using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MideRel.Facebook.DataTypes.Permissions {
	/// <summary>
	/// What is known of each %Facebook permission: its name as the SDK spells it, and whether it is asked for reading or publishing.
	/// </summary>
	public static class FacebookPermissions {
		public static readonly Dictionary<FacebookPermissionName, FacebookPermissionAction> PermissionToAction = new Dictionary<FacebookPermissionName, FacebookPermissionAction>();

		public static readonly Dictionary<FacebookPermissionName, string> PermissionNameToPermissionNameString = new Dictionary<FacebookPermissionName, string>();

		static FacebookPermissions() {
			foreach (FacebookPermissionName name in Enum.GetValues(typeof(FacebookPermissionName))) {
				string nameString = name.ToString();
				PermissionNameToPermissionNameString[name] = nameString;
				bool isPublish = nameString.StartsWith("publish_") || nameString.StartsWith("manage_") || nameString.StartsWith("pages_")
						|| name == FacebookPermissionName.rsvp_event || name == FacebookPermissionName.ads_management;
				PermissionToAction[name] = isPublish ? FacebookPermissionAction.Publish : FacebookPermissionAction.Read;
			}
		}
	}

	/// <summary>
	/// A permission and whether the user granted or declined it.
	/// </summary>
	public class FacebookPermission {
		[JsonProperty(PropertyName = "permission")]
		public FacebookPermissionName PermissionName { get; set; }

		[JsonProperty(PropertyName = "status")]
		public FacebookPermissionStatus Status { get; set; }
	}

	/// <summary>
	/// Splits requested permissions by action (read or publish) and priority.
	/// </summary>
	public class FacebookRequestedPermissionScope {
		private readonly FacebookRequestedPermission[] _permissions;

		public FacebookRequestedPermissionScope(FacebookRequestedPermission[] permissions) {
			_permissions = permissions ?? new FacebookRequestedPermission[0];
		}

		public FacebookRequestedPermission[] GetReadPermissions() {
			return Array.FindAll(_permissions, p => p.Action == FacebookPermissionAction.Read);
		}

		public FacebookRequestedPermission[] GetPublishPermissions() {
			return Array.FindAll(_permissions, p => p.Action == FacebookPermissionAction.Publish);
		}

		public FacebookRequestedPermission[] GetCriticalReadPermissionScope() {
			return Array.FindAll(GetReadPermissions(), p => p.Priority == FacebookPermissionPriority.Critical);
		}
	}
}
