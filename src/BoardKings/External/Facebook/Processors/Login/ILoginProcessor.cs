/*
 * A failable Facebook processor for login that also keeps the result of its last login call.
 */
using BoardKings.External.Facebook.Processors.Login;
using MideRel.Facebook.DataTypes.SdkCallResults;
using BoardKings.External.Facebook.Processors;

namespace BoardKings.External.Facebook.Processors.Login
{
    public interface ILoginProcessor : IFailableFacebookProcessor
    {
        FacebookSdkLoginResult LastLoginResult { get; }
    }
}
