/*
 * Signal carrying a Facebook invite source type, for forcing the invite panel open.
 */
using strange.extensions.signal.impl;
using BoardKings.Analytics;

namespace BoardKings.GUI.Invite.Signals
{
  public class ForceShowInvitePanelSignal : Signal<FacebookInviteSourceType>
  {}
}
