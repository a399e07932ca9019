/*
 * Holds an override flag and a Facebook SDK call failure reason, which can be read as a login
 * exception, with a setter for each and a Reset.
 */
using BoardKings.External.Facebook;
using MideRel.Facebook.DataTypes.SdkCallResults;

namespace BoardKings.GUI.AdminPanel
{
    public interface IFacebookOverrideModel
	{
		bool DoOverride { get; }
		FacebookSdkCallFailException FacebookLoginException { get; }
		void SetFacebookSdkCallFailReason(FacebookSdkCallFailReason facebookSdkCallFailReason);
		void SetOverrideFlag(bool shouldOverride);
		void Reset();
	}
}
