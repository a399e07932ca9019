/*
 * Base for mediators of view type T that subscribe to signals taken from the injection binder and
 * record an unsubscribe action for each on a private signal. OnRemove dispatches those actions
 * once, clears them, then calls the base Mediator, so subclasses using these helpers need no
 * manual removal. The helpers need InjectionBinder, so they only work once injection has filled
 * it.
 */
using System;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using strange.extensions.signal.api;
using strange.extensions.signal.impl;

namespace BoardKings.Utils.StrangeIOC
{
    public abstract class BaseMediator<T> : Mediator where T : View
    {
        [Inject]
        public T MediatedView { get; private set; }

        [Inject]
        public IInjectionBinder InjectionBinder { get; set; }

        /// <summary>
        /// Holds one removal action per subscription made through the helpers below.
        /// </summary>
        private readonly Signal _onRemoveSignal = new Signal();

        public override void OnRemove()
        {
            _onRemoveSignal.Dispatch();
            // Clears whatever is still registered, so a later dispatch runs nothing.
            _onRemoveSignal.RemoveAllListeners();
            base.OnRemove();
        }
        
        /// <summary>
        /// The same action delegate is both added and later removed, which is what lets
        /// RemoveListener find it.
        /// </summary>
        protected void AddListener<TSignal>(Action action) where TSignal : Signal
        {
            var signal = GetSignal<TSignal>();
            signal.AddListener(action);
            _onRemoveSignal.AddOnce(() => signal.RemoveListener(action));
        }
        
        protected void AddListener<TSignal, TParam>(Action<TParam> action) where TSignal : Signal<TParam>
        {
            var signal = GetSignal<TSignal>();
            signal.AddListener(action);
            ScheduleRemoval(signal, action);
        }

        /// <summary>
        /// Also usable by subclasses that subscribe to a signal they obtained some other way.
        /// </summary>
        protected void ScheduleRemoval<T0>(Signal<T0> signal, Action<T0> action)
        {
            _onRemoveSignal.AddOnce(() => signal.RemoveListener(action));
        }

        protected void AddListener<TSignal, TParam1, TParam2>(Action<TParam1, TParam2> action) where TSignal : Signal<TParam1, TParam2>
        {
            var signal = GetSignal<TSignal>();
            signal.AddListener(action);
            ScheduleRemoval(signal, action);
        }

        protected void ScheduleRemoval<T0, U>(Signal<T0, U> signal, Action<T0, U> action)
        {
            _onRemoveSignal.AddOnce(() => signal.RemoveListener(action));
        }
        
        protected void AddListener<TSignal, TParam1, TParam2, TParam3>(Action<TParam1, TParam2, TParam3> action) where TSignal : Signal<TParam1, TParam2, TParam3>
        {
            var signal = GetSignal<TSignal>();
            signal.AddListener(action);
            ScheduleRemoval(signal, action);
        }

        protected void ScheduleRemoval<T0, U, W>(Signal<T0, U, W> signal, Action<T0, U, W> action)
        {
            _onRemoveSignal.AddOnce(() => signal.RemoveListener(action));
        }

        protected void AddListener(Type signalType, Action action)
        {
            // If the bound instance is not a BaseSignal, GetSignal returns null and the call below
            // throws.
            AddListener(GetSignal(signalType), action);
        }

        protected void AddListener(BaseSignal signal, Action action)
        {
            // The wrapper drops the signal's arguments; removal must pass this callback, since
            // action itself was never added.
            Action<IBaseSignal, object[]> callback = (baseSignal, objects) => action();
            signal.AddListener(callback);

            _onRemoveSignal.AddOnce(() => signal.RemoveListener(callback));
        }
        
        protected void AddListener<T0>(Signal<T0> signal, Action<T0> action)
        {
            signal.AddListener(action);
            _onRemoveSignal.AddOnce(() => signal.RemoveListener(action));
        }

        protected T0 GetSignal<T0>() where T0 : ISignal
        {
            return InjectionBinder.GetInstance<T0>();
        }

        protected BaseSignal GetSignal(Type type)
        {
            return InjectionBinder.GetInstance(type) as BaseSignal;
        }
    }
}
