using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Utils.Initialization;
using BoardKings.Utils.Logs;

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
