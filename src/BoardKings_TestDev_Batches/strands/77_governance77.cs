using strange.extensions.signal.impl;
using LorvaTro.Async;
using LorvaTro.Extensions;
using BoardKings.GUI.EngageButton;
using Injection;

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
