/*
 * Checks for deep links asynchronously and resolves an RSG promise with DeepLinkData.
 */
using RSG;

namespace BoardKings.DeepLink
{
    public interface IDeepLinkModel
    {
        IPromise<DeepLinkData> CheckForDeepLinks();
    }
}
