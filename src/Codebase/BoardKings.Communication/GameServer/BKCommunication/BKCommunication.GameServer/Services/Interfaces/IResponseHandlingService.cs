/*
 * Validates a typed server response for a named endpoint; when the optional arguments are omitted,
 * it validates All and recovers with FullStateOrReconnect.
 */
using MideRel.ServerComms.GameServerComms;

namespace BoardKings.Game.Communication
{
	public interface IResponseHandlingService
	{
		bool ValidateResponse<T>(Response<T> response, string endpoint, ResponseValidationType validateServerResponse = ResponseValidationType.All, FailedResponseRecoveryType recoveryType = FailedResponseRecoveryType.FullStateOrReconnect) where T : BaseServerResponse;
	}
}
