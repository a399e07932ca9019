/*
 * Signal type whose dispatch carries a list of strings when an invite flow finishes.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace BoardKings.External.Facebook.Signals
{
    public class FacebookInviteFinishedSignal : Signal<List<string>>
    {
        public FacebookInviteFinishedSignal() : base() { }
    }
}
