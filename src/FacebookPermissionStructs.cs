using System;
using MideRel.Facebook.DataTypes.Requests;

namespace MideRel.Facebook.DataTypes.Permissions {
	/// <summary>
	/// Representation of an %Facebook %GrantedPermission
	/// </summary>
	/// <see cref="http://developers.facebook.com/docs/howtos/login/permissions/">Facebook Permissions Help</see>
	public class FacebookGrantedPermission {
		/// <summary>
		/// Initializes a new instance of the <see cref="FacebookGrantedPermission"/> class.
		/// </summary>
		/// <param name="permissionName">Permission name.</param>
		public FacebookGrantedPermission(FacebookPermissionName permissionName) {
			Name = permissionName;
			Action = FacebookPermissions.PermissionToAction[permissionName];
		}

		/// <summary>
		/// Gets the name of the permission.
		/// </summary>
		/// <value>The <see cref="FacebookPermissionName"/>.</value>
		public FacebookPermissionName Name { get; private set; }

		/// <summary>
		/// Gets the action for the permission.
		/// </summary>
		/// <value>The <see cref="FacebookPermissionAction"/>.</value>
		public FacebookPermissionAction Action { get; private set; }
	}

	/// <summary>
	/// Representation of an %Facebook %RequestedPermission
	/// </summary>
	/// <see cref="http://developers.facebook.com/docs/howtos/login/permissions/">Facebook Permissions Help</see>
	public class FacebookRequestedPermission {
		/// <summary>
		/// Initializes a new instance of the <see cref="FacebookRequestedPermission"/> class.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="priorityType">Priority type.</param>
		public FacebookRequestedPermission(FacebookPermissionName name, FacebookPermissionPriority priorityType) {
			Name = name;
			Priority = priorityType;
			Action = FacebookPermissions.PermissionToAction[Name];
		}

		/// <summary>
		/// Gets the name of the permission.
		/// </summary>
		/// <value>The <see cref="FacebookPermissionName"/>.</value>
		public FacebookPermissionName Name { get; private set; }

		/// <summary>
		/// Gets the name of the permission, in string format.
		/// </summary>
		/// <value>The permission name string.</value>
		public string NameString {
			get {
				return Enum.GetName(typeof(FacebookPermissionName), Name);
			}
		}

		/// <summary>
		/// Gets the permission priority.
		/// </summary>
		/// <value>The <see cref="FacebookPermissionPriority"/>.</value>
		public FacebookPermissionPriority Priority { get; private set; }

		/// <summary>
		/// Gets the priority of the permission, in string format.
		/// </summary>
		/// <value>The priority string.</value>
		public string PriorityString {
			get {
				return Enum.GetName(typeof(FacebookPermissionPriority), Priority);
			}
		}

		/// <summary>
		/// Gets the permission action.
		/// </summary>
		/// <value>The <see cref="FacebookPermissionAction"/>.</value>
		public FacebookPermissionAction Action { get; private set; }

		/// <summary>
		/// Gets the permission action, in string format.
		/// </summary>
		/// <value>The permission action string.</value>
		public string ActionString {
			get {
				return Enum.GetName(typeof(FacebookPermissionAction), Action);
			}
		}
	}
}
