using strange.extensions.command.impl;

namespace BoardKings.Utils.StrangeIOC
{
    /// <summary>
    /// A retained command of a sequence that hands values on to the commands after it: ReleaseWithParameters binds each
    /// value for injection by its type, so the next commands of the sequence get them injected.
    /// </summary>
    public abstract class ParameterSendingCommand : Command
    {
        public sealed override void Execute()
        {
            Retain();
            PreRetain();
            RetainedExecute();
        }

        public abstract void RetainedExecute();

        protected virtual void PreRetain()
        {
        }

        protected virtual void PreRelease()
        {
        }

        protected virtual void PreFail()
        {
        }

        public override void Release()
        {
            PreRelease();
            base.Release();
        }

        public override void Fail()
        {
            PreFail();
            base.Fail();
        }

        protected void ReleaseWithParameters(params object[] parameters)
        {
            foreach (object parameter in parameters)
            {
                if (parameter == null)
                {
                    continue;
                }

                injectionBinder.Unbind(parameter.GetType());
                injectionBinder.Bind(parameter.GetType()).ToValue(parameter);
            }

            Release();
        }
    }
}
