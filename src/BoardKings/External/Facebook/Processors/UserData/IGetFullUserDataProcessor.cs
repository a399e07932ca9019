/*
 * A Facebook processor that can fail and keeps the full user data it fetched last in
 * LastFullUserData.
 */
using BoardKings.External.Facebook.Data;
using BoardKings.External.Facebook.Processors.UserData;

namespace BoardKings.External.Facebook.Processors.UserData
{
    public interface IGetFullUserDataProcessor : IFailableFacebookProcessor
    {
        FacebookFullUserData LastFullUserData { get; }
    }
}
