using BoardKings.Utils.GUI.DynamicScrollList;

namespace BoardKings.GUI.TrainPanel.PlayerList
{
    public class TrainPlayerList : BaseDynamicScrollList<TrainPlayerListItem>
    {
    }
}
