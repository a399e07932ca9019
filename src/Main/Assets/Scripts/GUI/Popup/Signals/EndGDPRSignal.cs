/*
 * Signal that carries a terms-of-use status to its listeners.
 */
using BoardKings.LoginSettings;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Popup.Signals
{
    public class EndGDPRSignal : global::strange.extensions.signal.impl.Signal<TermsOfUseStatusType>
    {
    }
}
