/*
 * Signal type carrying an invite source type and a boolean flag.
 */
using BoardKings.Analytics;
using strange.extensions.signal.impl;

namespace BoardKings.External.Facebook.Signals
{
    public class StartFacebookFriendsInviteSignal : Signal<FacebookInviteSourceType, bool>
    {
        public StartFacebookFriendsInviteSignal() : base() { }
    }
}
