/*
 * Forwards party calls to a single registered manager. Until one registers, every call does
 * nothing and HasPartyPending reports false.
 */
using BoardKings.Player;
namespace BoardKings.PartyMode
{
	public class PartyModeService : IPartyModeService, IPartyModeManager
	{
		private IPartyModeManager _manager;

		public bool HasPartyPending
		{
			get
			{
				return _manager != null && _manager.HasPartyPending;
			}
		}

		/// <summary>
		/// A later registration replaces the earlier manager.
		/// </summary>
		public void RegisterManager(IPartyModeManager manager)
		{
			_manager = manager;
		}

		public void UpdatePartyStatus(PlayerStateFlags playerState)
		{
			if (_manager != null)
			{
				_manager.UpdatePartyStatus(playerState);
			}
		}

		public void StartParty()
		{
			if (_manager != null)
			{
				_manager.StartParty();
			}
		}

		public void SetPartyCredentials(string jellyPackageId = null, string transactionId = null)
		{
			if (_manager != null)
			{
				_manager.SetPartyCredentials(jellyPackageId, transactionId);
			}
		}
	}
}
