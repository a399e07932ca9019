/*
 * Rejects a generic or plain RSG promise with a RemoteServiceResponseException built from a
 * message and a server status. Callers then reject in one call, and rejection handlers receive the
 * status.
 */
using System;
using BoardKings.Game.Communication;
using RSG;

namespace BoardKings.StickerSystem.Communication
{
	public static class StickerPromiseExtensions
	{
        public static void RejectWithStickerException<T>(this Promise<T> self, string errorMessage,
            ServerResponseStatusType responseStatusType)
        {
            Exception exception = new RemoteServiceResponseException(errorMessage, responseStatusType);
            self.Reject(exception);
        }

        public static void RejectWithStickerException(this Promise self, string errorMessage,
            ServerResponseStatusType responseStatusType)
        {
            Exception exception = new RemoteServiceResponseException(errorMessage, responseStatusType);
            self.Reject(exception);
        }
	}
}
