/*
 * Logs in with the SDK's current access token instead of asking for permissions, then checks the
 * result's declined list against the critical entries of FacebookConsts.DefaultPermissions.
 * BaseLoginProcessor drives the flow and calls AreCriticalPermissionsApproved only after the
 * result has passed its cancel, token and validity checks.
 */
using BoardKings.Game.Processor;
using strange.extensions.promise.impl;
using System;
using System.Collections.Generic;
using System.Linq;
using MideRel.Logs;
using MideRel.Facebook;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Facebook.DataTypes.Json;
using MideRel.Facebook.DataTypes.Permissions;
using Facebook.Unity;

namespace BoardKings.External.Facebook.Processors.Login
{
    public class AccessTokenLoginProcessor : BaseLoginProcessor
    {
        private const string PERMISSIONS_DECLINED_FORMAT = "Critical permissions declined: {0}";

        public AccessTokenLoginProcessor(IFacebookManager facebookManager) : base(facebookManager)
        {
        }

        protected override void PerformLogin(Action<FacebookSdkLoginResult> success, Action<FacebookSdkCallFailReason> fail)
        {
            FacebookManager.Login(AccessToken.CurrentAccessToken, success, fail);
        }

        protected override bool AreCriticalPermissionsApproved(FacebookSdkLoginResult loginResult)
        {
            return !IsOneOfCriticalPermissionDeclined(loginResult);
        }

        /// <summary>
        /// Returns false whenever the result reports no declined permissions, without building any
        /// scope. Otherwise it compares declined names with critical requested ones and logs every
        /// match.
        /// </summary>
        private bool IsOneOfCriticalPermissionDeclined(FacebookSdkLoginResult loginResult)
        {
            if (loginResult.HasDeclinedPermissions)
            {
                // The scope is built from all default permissions, so
                // GetCriticalReadPermissionScope does the narrowing to critical read entries here.
                FacebookRequestedPermissionScope grantedPermissionsScope = new FacebookRequestedPermissionScope(FacebookConsts.DefaultPermissions);
                FacebookRequestedPermission[] criticalRequestedPermissions = grantedPermissionsScope.GetCriticalReadPermissionScope();
                IList<string> criticalDeclinedPermissions = GetCriticalDeclinedPermissions(loginResult.DeclinedPermissions, criticalRequestedPermissions);
                if (criticalDeclinedPermissions.Count > 0)
                {
                    JellyLogger.Log(string.Format(PERMISSIONS_DECLINED_FORMAT, string.Join(",", criticalDeclinedPermissions.ToArray())), LogLevelType.Log);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Nested loop over the declined and critical lists, matched by permission enum; a declined
        /// name listed twice among the critical ones is added twice. For example, with
        /// public_profile and user_friends critical and email plus user_friends declined, only
        /// user_friends is returned.
        /// </summary>
        private IList<string> GetCriticalDeclinedPermissions(IList<FacebookPermission> declinedPermissions, IList<FacebookRequestedPermission> criticalRequestedPermissions)
        {
            List<string> criticalDeclinedPermissions = new List<string>();
            foreach (FacebookPermission declinedPermission in declinedPermissions)
            {
                foreach (FacebookRequestedPermission criticalRequestedPermission in criticalRequestedPermissions)
                {
                    if (declinedPermission.PermissionName == criticalRequestedPermission.Name)
                    {
                        // Converts the enum value to its string form for the log message.
                        string criticalDeclinedPermission = FacebookPermissions.PermissionNameToPermissionNameString[declinedPermission.PermissionName];
                        criticalDeclinedPermissions.Add(criticalDeclinedPermission);
                    }
                }
            }

            return criticalDeclinedPermissions;
        }
    }
}
