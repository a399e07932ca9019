/*
 * Logs in by requesting FacebookConsts.DefaultPermissions, then counts the login as approved only
 * if every critical read permission among them is in the result's granted set. The read filter
 * runs first and the critical filter second, each through a FacebookRequestedPermissionScope.
 */
using BoardKings.Game.Processor;
using strange.extensions.promise.impl;
using System;
using System.Linq;
using MideRel.Facebook;
using MideRel.Logs;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Facebook.DataTypes.Permissions;

namespace BoardKings.External.Facebook.Processors.Login
{
    public class PermissionsLoginProcessor : BaseLoginProcessor
    {
        private const string CRITICAL_PERMISSION_DECLINED_FORMAT = "Critical permission declined: {0}";

        public PermissionsLoginProcessor(IFacebookManager facebookManager) : base(facebookManager)
        {
        }

        protected override void PerformLogin(Action<FacebookSdkLoginResult> success, Action<FacebookSdkCallFailReason> fail)
        {
            FacebookManager.Login(FacebookConsts.DefaultPermissions, success, fail);
        }

        /// <summary>
        /// With the defaults, public_profile and user_friends are marked Critical and email
        /// Optional; if the scope keeps both critical ones as read permissions, a login that grants
        /// public_profile and email but not user_friends logs user_friends and returns false.
        /// </summary>
        protected override bool AreCriticalPermissionsApproved(FacebookSdkLoginResult loginResult)
        {
            FacebookRequestedPermission[] readPermissions = GetReadPermissions(FacebookConsts.DefaultPermissions);
            FacebookRequestedPermissionScope grantedPermissionsScope = new FacebookRequestedPermissionScope(readPermissions);
            FacebookRequestedPermission[] criticalPermissions = grantedPermissionsScope.GetCriticalReadPermissionScope();

            bool areyCriticalPermissionsApproved = true;
            foreach (FacebookRequestedPermission permission in criticalPermissions)
            {
                // Stops at the first missing permission, so only that one is logged even when
                // several are absent.
                if (!loginResult.GrantedPermissions.IsPermissionGranted(permission.Name))
                {
                    JellyLogger.Log(string.Format(CRITICAL_PERMISSION_DECLINED_FORMAT, permission.Name), LogLevelType.Error);
                    areyCriticalPermissionsApproved = false;
                    break;
                }
            }

            return areyCriticalPermissionsApproved;
        }

        private FacebookRequestedPermission[] GetReadPermissions(FacebookRequestedPermission[] permissions)
        {
            FacebookRequestedPermissionScope grantedPermissionsScope = new FacebookRequestedPermissionScope(permissions);
            return grantedPermissionsScope.GetReadPermissions().ToArray();
        }
    }
}
