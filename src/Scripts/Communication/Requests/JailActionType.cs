/*
 * The two jail actions a request can carry.
 */
namespace Police.Communication
{
    public enum JailActionType
    {
        Continue,
        GoHome
    }
}
