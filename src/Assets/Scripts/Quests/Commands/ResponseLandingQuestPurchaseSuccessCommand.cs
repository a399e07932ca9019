/*
 * Applies a successful police quest purchase reported by the server. The player's resources are
 * replaced with the server's values, police are dispatched if the response gives a tile, and the
 * landing quest is updated if a new one came back. PlayerDataChangedSignal fires last, so its
 * listeners read the updated resources and quest state.
 */
using BoardKings.Building;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Police.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using strange.extensions.command.impl;

namespace BoardKings.Quests.Commands
{
    public class ResponseLandingQuestPurchaseSuccessCommand : Command
    {
        [Inject]
        public ILandingQuestManager LandingQuestManager { get; set; }
        [Inject]
        public DispatchPoliceToTileSignal DispatchPoliceToTileSignal { get; set; }
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }
        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public ServerResponseLandingQuestPurchase ServerResponseLandingQuestPurchase { get; set; }

        public override void Execute()
        {
            PlayerModel.SetPlayerResources(ServerResponseLandingQuestPurchase.CurrentResources);
            // NewCopPosition is nullable; without a value no police are dispatched.
            if (ServerResponseLandingQuestPurchase.NewCopPosition.HasValue)
            {
                DispatchPoliceToTileSignal.Dispatch(ServerResponseLandingQuestPurchase.NewCopPosition.Value);
            }
            if (ServerResponseLandingQuestPurchase.LandingQuest != null)
            {
                LandingQuestManager.UpdateLandingQuest(ServerResponseLandingQuestPurchase.LandingQuest);
            }
            PlayerDataChangedSignal.Dispatch();
        }
    }
}
