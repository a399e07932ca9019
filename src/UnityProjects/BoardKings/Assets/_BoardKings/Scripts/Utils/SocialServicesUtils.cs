/*
 * True only when the manager, its active service and that service's local user all exist and the
 * local user is authenticated; any null along the way gives false.
 */
using MideRel.SocialGameServices;

namespace BoardKings.Scripts.Utils
{
    public static class SocialServicesUtils
    {
        public static bool IsAuthenticated(ISocialGameServicesManager socialGameServicesManager)
        {
            return socialGameServicesManager != null
                && socialGameServicesManager.Active != null
                && socialGameServicesManager.Active.localUser != null
                && socialGameServicesManager.Active.localUser.authenticated;
        }
    }
}
