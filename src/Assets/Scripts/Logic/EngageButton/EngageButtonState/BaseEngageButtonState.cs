/*
 * Base state that raises OnEnterSignal when the mediator enters it and OnExitSignal when it exits,
 * leaving per-frame OnUpdate to subclasses. Overrides must call the base methods to keep these
 * signals firing.
 */
using strange.extensions.signal.impl;

namespace BoardKings.EngageButton
{
    public abstract class BaseEngageButtonState : IEngageButtonState
    {
        public readonly Signal OnEnterSignal = new Signal();
        public readonly Signal OnExitSignal = new Signal();

        public virtual void OnEnter(IEngageButton engageButton, EngageButtonView engageButtonView, IEngageButtonState previousState)
        {
            OnEnterSignal.Dispatch();
        }

        public virtual void OnExit(IEngageButtonState nextState)
        {
            OnExitSignal.Dispatch();
        }

        public abstract void OnUpdate();
    }
}
