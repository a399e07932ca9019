/*
 * Exposes the engage button's signals: ready, a change carrying two states, pushing and popping a
 * state, new text, and a release request.
 */
using strange.extensions.signal.impl;

namespace BoardKings.EngageButton
{
    public interface IEngageButtonService
    {
        Signal EngageButtonReadySignal { get; }
        Signal<IEngageButtonState, IEngageButtonState> EngageButtonChangeStateSignal { get; }
        Signal<IEngageButtonState> EngageButtonPopStateSignal { get; }
        Signal<IEngageButtonState> EngageButtonPushStateSignal { get; }
        Signal<EngageButtonBarData> EngageButtonChangeTextSignal { get; }
        Signal EngageButtonRequestReleaseSignal { get; }
    }
}
