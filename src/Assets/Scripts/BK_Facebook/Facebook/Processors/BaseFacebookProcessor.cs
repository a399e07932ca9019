/*
 * Base for one-shot Facebook operations. Process guards against re-entry, creates a fresh promise,
 * clears the last fail reason, and then lets the subclass run InternalProcess, which must end by
 * dispatching or failing CurrentProcess. The Finally hook on that promise resets IsProcessing, so
 * a subclass that never settles the promise leaves the processor locked.
 */
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using BoardKings.Game.Processor;
using MideRel.Logs;
using MideRel.Facebook;
using MideRel.Facebook.DataTypes.SdkCallResults;

namespace BoardKings.External.Facebook.Processors
{
    public abstract class BaseFacebookProcessor : IFacebookProcessor, IFailableFacebookProcessor, IProcessor
    {
        private const string ALREADY_IN_PROCESS_FORMAT = "Processor {0} is already processing";

        public bool IsProcessing { get; protected set; }
        public IPromise CurrentProcess { get; private set; }
        public FacebookSdkCallFailReason LastFailReason { get; protected set; }

        protected IFacebookManager FacebookManager;

        protected BaseFacebookProcessor(IFacebookManager facebookManager)
        {
            FacebookManager = facebookManager;
        }

        public virtual void Process()
        {
            // A second call while busy only logs a warning, and callers keep the earlier
            // CurrentProcess.
            if (IsProcessing)
            {
                JellyLogger.Log(string.Format(ALREADY_IN_PROCESS_FORMAT, GetType().Name), LogLevelType.Warn);
                return;
            }

            // StartProcess must run first so that InternalProcess finds a live promise to settle.
            StartProcess();
            InternalProcess();
        }

        private void StartProcess()
        {
            CurrentProcess = new Promise();
            CurrentProcess.Finally(ClearProcess);

            LastFailReason = FacebookSdkCallFailReason.None;
            IsProcessing = true;
        }

        protected void ClearProcess()
        {
            IsProcessing = false;
        }

        protected abstract void InternalProcess();
    }
}
