/*
 * Rejects a promise with a RemoteServiceResponseException carrying the given message and response
 * status, with one overload for value promises and one for plain promises.
 */
using BoardKings.Game.Communication;
using RSG;

namespace BoardKings.Trial
{
    public static class TrialPromiseExtensions
    {
        public static void RejectWithTrialException<T>(this Promise<T> self, string errorMessage, ServerResponseStatusType responseStatusType)
        {
            var e = new RemoteServiceResponseException(errorMessage, responseStatusType);
            self.Reject(e);
        }

        public static void RejectWithTrialException(this Promise self, string errorMessage, ServerResponseStatusType responseStatusType)
        {
            var e = new RemoteServiceResponseException(errorMessage, responseStatusType);
            self.Reject(e);
        }
    }
}
