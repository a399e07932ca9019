/*
 * Stores a simulated Facebook login failure in PlayerPrefs so it persists across sessions. One key
 * holds the on/off flag and another holds the failure reason. FacebookLoginException returns an
 * exception only when the flag is on and a reason other than None is found. Reset deletes both
 * keys.
 */
using System;
using BoardKings.External.Facebook;
using MideRel.Facebook.DataTypes.SdkCallResults;
using UnityEngine;

namespace BoardKings.GUI.AdminPanel
{
	public class FacebookOverrideModel : IFacebookOverrideModel
	{
		private const string FACEBOOK_LOGIN_ERROR_KEY = "FacebookLoginErrorKey";
		private const string FACEBOOK_LOGIN_OVERRIDE_KEY = "FacebookLoginOverrideKey";
		
		private FacebookSdkCallFailReason _failReason;

		public bool DoOverride
		{
			// A missing key reads as 0, which converts to false.
			get { return Convert.ToBoolean(PlayerPrefs.GetInt(FACEBOOK_LOGIN_OVERRIDE_KEY)); }
		}

		public FacebookSdkCallFailException FacebookLoginException
		{
			get 
			{ 
				if (!this.DoOverride) { return null; }
				
				// The stored reason is read only while the cached reason is None.
				if(this._failReason == FacebookSdkCallFailReason.None)
				{
					this._failReason = (FacebookSdkCallFailReason) PlayerPrefs.GetInt(FACEBOOK_LOGIN_ERROR_KEY);
				}
				
				if (this._failReason == FacebookSdkCallFailReason.None) { return null; }
				
				return new FacebookSdkCallFailException(this._failReason);
			}
		}

		public void SetFacebookSdkCallFailReason(FacebookSdkCallFailReason facebookSdkCallFailReason)
		{
			PlayerPrefs.SetInt(FACEBOOK_LOGIN_ERROR_KEY, (int) facebookSdkCallFailReason);
		}

		public void SetOverrideFlag(bool shouldOverride)
		{
			PlayerPrefs.SetInt(FACEBOOK_LOGIN_OVERRIDE_KEY, Convert.ToInt32(shouldOverride));
		}
		
		public void Reset()
		{
			PlayerPrefs.DeleteKey(FACEBOOK_LOGIN_OVERRIDE_KEY);

			PlayerPrefs.DeleteKey(FACEBOOK_LOGIN_ERROR_KEY);
		}
	}
}
