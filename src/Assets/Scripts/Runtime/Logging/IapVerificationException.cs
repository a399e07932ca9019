/*
 * Wraps the verification result in BILLING tags as the condition, with a null stack trace and an
 * empty reason. Because it implements IFabricException, Logger.Event sends it to Crashlytics even
 * though it is also a Kibana exception.
 */
namespace BoardKings.LogEvents
{
    /// <summary>
    /// Exception that represents receipt verification errors
    /// </summary>
    public class IapVerificationException : IFabricException, IKibanaException, IUnityEditorError
    {
        public IapVerificationException(string verificationResult)
        {
            StackTrace = null;
            Condition = string.Format("<BILLING> VerificationFailed: {0} <BILLING>", verificationResult);
        }

        public string Condition { get; private set; }

        public string StackTrace { get; private set; }

        string IFabricException.Name
        {
            get { return GetType().Name; }
        }

        string IFabricException.Reason
        {
            get { return string.Empty; }
        }
    }
}
