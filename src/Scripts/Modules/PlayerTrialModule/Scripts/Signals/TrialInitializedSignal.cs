/*
 * Signal carrying the trial's state once the trial is initialized.
 */
using BoardKings.PlayerTrial.Data;
using strange.extensions.signal.impl;

namespace BoardKings.PlayerTrial.Signals
{
    public class TrialInitializedSignal : Signal<TrialStateType> {}
}
