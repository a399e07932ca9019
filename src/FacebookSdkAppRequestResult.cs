using Facebook.Unity;

namespace MideRel.Facebook.DataTypes.SdkCallResults {
	/// <summary>
	/// Result of an app request (an invite sent to friends).
	/// </summary>
	public class FacebookSdkAppRequestResult : FacebookSdkResult {
		public FacebookSdkAppRequestResult(IResult result)
				: base(result) {
		}

		public override bool IsValid {
			get { return !Canceled && string.IsNullOrEmpty(Error); }
		}
	}
}
