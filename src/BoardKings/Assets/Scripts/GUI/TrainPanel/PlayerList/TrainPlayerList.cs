/*
 * Dynamic scroll list of TrainPlayerListItem rows, adding nothing to its base class.
 */
using MideRel.UI.DynamicScrollList;

namespace BoardKings.GUI.TrainPanel.PlayerList
{
    public class TrainPlayerList : BaseDynamicScrollList<TrainPlayerListItem>
    {
    }
}
