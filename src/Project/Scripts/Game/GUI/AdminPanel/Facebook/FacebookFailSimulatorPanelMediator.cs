/*
 * Turns the fail reason picked in the Facebook simulator panel into a stored override. The reason
 * is saved, and the override is switched on for any reason other than None or off for None.
 */
using BoardKings.Utils.StrangeIOC;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Logs;

namespace BoardKings.GUI.AdminPanel
{
	public class FacebookFailSimulatorPanelMediator : BaseMediator<FacebookFailSimulatorPanelView>
	{
		[Inject]
		public IFacebookOverrideModel FacebookOverrideModel { get; private set; }
		
		public override void OnRegister()
		{
			base.OnRegister();
			
			this.MediatedView.SetFacebookLoginFailReason += this.OnFacebookLoginFailReasonSet;
		}

		public override void OnRemove()
		{
			this.MediatedView.SetFacebookLoginFailReason -= this.OnFacebookLoginFailReasonSet;

			base.OnRemove();
		}

		public void OnFacebookLoginFailReasonSet(int failReason)
		{
			// The dropdown index is cast straight to the enum, so the option order must match the
			// enum's numeric values.
			var sdkCallFailReason = (FacebookSdkCallFailReason)failReason;
			
			this.FacebookOverrideModel.SetFacebookSdkCallFailReason(sdkCallFailReason);
			this.FacebookOverrideModel.SetOverrideFlag(sdkCallFailReason != FacebookSdkCallFailReason.None);
			
			JellyLogger.Log("Set Facebook override fail with reason: " + sdkCallFailReason, LogLevelType.Warn);
		}
	}
}
