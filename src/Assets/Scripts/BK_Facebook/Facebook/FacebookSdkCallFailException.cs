/*
 * Exception that carries the FacebookSdkCallFailReason of a failed SDK call and leaves the message
 * at the base default.
 */
using MideRel.Facebook.DataTypes.SdkCallResults;
using System;

namespace BoardKings.External.Facebook
{
    public class FacebookSdkCallFailException : Exception
    {
        public FacebookSdkCallFailReason FacebookSdkCallFailReason { get; set; }

        public FacebookSdkCallFailException(FacebookSdkCallFailReason facebookSdkCallFailReason)
        {
            FacebookSdkCallFailReason = facebookSdkCallFailReason;
        }
    }
}
