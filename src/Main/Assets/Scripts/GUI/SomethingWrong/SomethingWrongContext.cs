/*
 * Error description holding an optional numeric code, a message and a terminal flag. All three are
 * set once in the constructor and only read afterwards.
 */
using System;

namespace BoardKings.GUI.Popup.SomethingWrong
{
    [Serializable]
    public class SomethingWrongContext
    {
        /// <summary>
        /// With no arguments it yields the default message, a terminal error and no error code.
        /// </summary>
        public SomethingWrongContext(string errorMessage = DEFAULT_ERROR_MESSAGE, bool isTerminal = true,
            int? errorCode = null)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
            IsTerminal = isTerminal;
        }

        public int? ErrorCode { get; private set; }
        public string ErrorMessage { get; private set; }
        public bool IsTerminal { get; private set; }

        public const string DEFAULT_ERROR_MESSAGE = "Something went wrong,\nreconnecting...";
    }
}
