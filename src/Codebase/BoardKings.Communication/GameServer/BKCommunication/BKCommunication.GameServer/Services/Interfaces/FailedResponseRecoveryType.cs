/*
 * How to recover after a failed response; ValidateResponse uses FullStateOrReconnect when none is
 * given.
 */
namespace BoardKings.Game.Communication
{
	public enum FailedResponseRecoveryType
	{
		None,
		FullStateOrReconnect,
		Reconnect
	}
}
