/*
 * Two analytics action values: connecting and disconnecting a Facebook link.
 */
namespace BoardKings.Analytics.Events
{
    public enum FacebookActionType
    {
        Connect,
        Disconnect
    }
}
