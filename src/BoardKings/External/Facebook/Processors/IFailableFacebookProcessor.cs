
/*
 * A Facebook processor that also reports why its last SDK call failed.
 */
namespace BoardKings.External.Facebook.Processors
{
    public interface IFailableFacebookProcessor : IFacebookProcessor
    {
        MideRel.Facebook.DataTypes.SdkCallResults.FacebookSdkCallFailReason LastFailReason { get; }
    }
}
