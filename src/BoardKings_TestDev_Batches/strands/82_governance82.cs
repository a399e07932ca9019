using BoardKings.External.Facebook.Processors.Login;
using LorvaTro.Async;
using LorvaTro.Async.Command;
using MideRel.Analytics.Interfaces;
using MideRel.Facebook.DataTypes.SdkCallResults;
using RSG;
using BoardKings.External.Facebook.Processors;

namespace BoardKings.External.Facebook.Processors.Login
{
    public interface ILoginProcessor : IFailableFacebookProcessor
    {
        FacebookSdkLoginResult LastLoginResult { get; }
    }
}
