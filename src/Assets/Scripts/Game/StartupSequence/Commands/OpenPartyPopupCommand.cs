/*
 * Startup step that starts a pending party when the player engagement service allows one. It holds
 * the startup sequence until the party ended signal fires. With no pending party, or when partying
 * is not allowed, it finishes at once.
 */
using BoardKings.PartyMode;
using BoardKings.PartyMode.Signals;
using BoardKings.Services;
using strange.extensions.command.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class OpenPartyPopupCommand : Command
    {
        [Inject]
        public IPartyModeService PartyModeService { get; private set; }

        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }

        [Inject]
        public PartyEndedSignal PartyEndedSignal { get; private set; }

        public override void Execute()
        {
            if (!PartyModeService.HasPartyPending || !PlayerEngagementService.CanParty)
            {
                return;
            }

            Retain();
            PartyEndedSignal.AddOnce(Release);
            PartyModeService.StartParty();
        }
    }
}
