/*
 * Carries what one train list row needs to draw itself and report a click: the player, the picture
 * loader, the travel type and the click signal.
 */
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Player.Profile;

namespace BoardKings.GUI.TrainPanel.PlayerList
{
    public class TrainListItemData
    {
        public IProfilePictureLoader ProfilePictureLoader;
        public BasePlayer Player;
        public TravelType TravelType;
        public TrainUIPlayerButtonClickedSignal OnClickSignal;
    }
}
