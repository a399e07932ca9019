/*
 * Baked response for the choose-jail-action step: skipping the step sends the mock server a
 * choose-jail-action request whose action type is the stored BakedChosenAction.
 */
using Police.Communication;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;

namespace BoardKings.Tutorial.Server
{
	public class BakedChooseJailActionResponse : BaseBakedResponse<ServerResponseChooseJailAction>
	{
		public JailActionType BakedChosenAction { get; set; }

		#region Override Methods

		public override void SkipStep(IMockServer targetServer, MockServerPlayerData playerData)
		{
			targetServer.MockServerRequestChooseJailAction(new ServerRequestChooseJailAction(){ActionType = BakedChosenAction});
		}

		#endregion
	}
}
