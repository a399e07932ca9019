/*
 * Gives the store address for the platform the game runs on.
 */
namespace BoardKings.Utils
{
    public interface IStoreUrlUtility
    {
        string GetPlatformStoreUrl();
    }
}
