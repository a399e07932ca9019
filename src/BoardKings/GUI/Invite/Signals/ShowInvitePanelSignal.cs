/*
 * Signal carrying the Facebook invite source type when showing the invite panel.
 */
using strange.extensions.signal.impl;
using BoardKings.Analytics;

namespace BoardKings.GUI.Invite.Signals
{
  public class ShowInvitePanelSignal : Signal<FacebookInviteSourceType>
  {}
}
