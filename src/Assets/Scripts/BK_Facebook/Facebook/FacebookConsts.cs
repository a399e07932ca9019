/*
 * Holds the Graph API query strings and the default permission list that the Facebook processors
 * share. The login processors read DefaultPermissions both to request a login and to decide which
 * declined or ungranted permissions count as critical, so an AddAdditionalPermission call only
 * affects logins that start after it.
 */
using MideRel.Facebook.DataTypes.Permissions;
using System.Linq;

namespace BoardKings.External.Facebook
{
    public static class FacebookConsts
    {
        public const string ME_FULL_USER_DATA_API_REQUEST = "me?fields=permissions,id,name,email,age_range,picture,first_name,last_name,gender,birthday,third_party_id,friends.limit(5000).fields(name,picture,id),token_for_business";
        public const string ME_PLAYING_USER_DATA_API_REQUEST = "me?fields=id,name,email,age_range,picture,first_name,last_name,gender,birthday,third_party_id,token_for_business";
        public const string FACEBOOK_INVITABLE_FRIENDS_PERMISSION = "invitable_friends.limit(5000)";
        public const string FACEBOOK_LOCATION_PERMISSION = "location{location{country_code,country,city,state,region}}";

        /// <summary>
        /// Static and reassignable rather than readonly, so every reader sees whatever array
        /// AddAdditionalPermission last built.
        /// </summary>
        public static FacebookRequestedPermission[] DefaultPermissions = new[]
        {
            new FacebookRequestedPermission(FacebookPermissionName.email, FacebookPermissionPriority.Optional),
            new FacebookRequestedPermission(FacebookPermissionName.public_profile, FacebookPermissionPriority.Critical),
            new FacebookRequestedPermission(FacebookPermissionName.user_friends, FacebookPermissionPriority.Critical)
        };

        public static void AddAdditionalPermission(FacebookPermissionName permission, FacebookPermissionPriority priority)
        {
            // Builds a new array instead of changing the old one, so arrays already handed out
            // stay as they were; duplicates are not filtered, so adding email again gives four
            // entries.
            DefaultPermissions = DefaultPermissions.Concat(new[]
            {
                new FacebookRequestedPermission(permission, priority)
            }).ToArray();
        }
    }
}
