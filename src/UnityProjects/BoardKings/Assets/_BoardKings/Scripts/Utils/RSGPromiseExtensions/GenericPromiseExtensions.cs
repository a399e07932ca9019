/*
 * Rejects an RSG promise, plain or typed, with a plain Exception that carries the given message,
 * so callers need not build the exception themselves.
 */
using System;
using RSG;

namespace BoardKings.Utils.RSGPromiseExtensions
{
    public static class GenericPromiseExtensions
    {
        public static void RejectWithGenericException(this Promise self, string errorMessage)
        {
            self.Reject(new Exception(errorMessage));
        }

        public static void RejectWithGenericException<T>(this Promise<T> self, string errorMessage)
        {
            self.Reject(new Exception(errorMessage));
        }
    }
}
