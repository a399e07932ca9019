/*
 * Holds one instance of each engage-button signal, so callers can drive the mediator without a
 * reference to it. The mediator listens to the change, pop, push, text and release-request signals
 * and dispatches the ready signal itself. Each signal is created once and returned by its
 * property, so every holder of this service shares the same listeners.
 */
using strange.extensions.signal.impl;

namespace BoardKings.EngageButton
{
    public class EngageButtonService : IEngageButtonService
    {
        private readonly Signal _engageButtonReadySignal = new Signal();

        /// <summary>
        /// The arguments are the state the caller believes is current, then its replacement. The
        /// mediator ignores the request when the first argument is not its top state.
        /// </summary>
        private readonly Signal<IEngageButtonState, IEngageButtonState> _engageButtonChangeStateSignal = new Signal<IEngageButtonState, IEngageButtonState>();

        private readonly Signal<IEngageButtonState> _engageButtonPopStateSignal = new Signal<IEngageButtonState>();

        private readonly Signal<IEngageButtonState> _engageButtonPushStateSignal = new Signal<IEngageButtonState>();

        /// <summary>
        /// Carries complete bar data, both text and optional progress, which the mediator passes to
        /// the view's SetBarData.
        /// </summary>
        private readonly Signal<EngageButtonBarData> _engageButtonChangeTextSignal = new Signal<EngageButtonBarData>();

        private readonly Signal _engageButtonRequestReleaseSignal = new Signal();

        public Signal EngageButtonReadySignal { get { return _engageButtonReadySignal; } }

        public Signal<IEngageButtonState, IEngageButtonState> EngageButtonChangeStateSignal { get { return _engageButtonChangeStateSignal; } }

        public Signal<IEngageButtonState> EngageButtonPopStateSignal { get { return _engageButtonPopStateSignal; } }

        public Signal<IEngageButtonState> EngageButtonPushStateSignal { get { return _engageButtonPushStateSignal; } }

        public Signal<EngageButtonBarData> EngageButtonChangeTextSignal { get { return _engageButtonChangeTextSignal; } }

        public Signal EngageButtonRequestReleaseSignal { get { return _engageButtonRequestReleaseSignal; } }
    }
}
