/*
 * Server request whose payload is the set of player fields to change, as built by
 * ChangeablePlayerFields.
 */
using BoardKings.GUI.AdminPanel.Communication.ServerObjects;
using BoardKings.Game.Communication;

namespace BoardKings.GUI.AdminPanel.Communication
{
	public class ServerRequestChangePlayerState : BaseServerRequest
	{
		public ChangeablePlayerFields ChangeablePlayerFields { get; set; }
	}
}
