/*
 * One row of the train list: either a player row, whose type is always Player, or a non-player row
 * that carries only its item type and leaves PlayerData null.
 */
using BoardKings.Player;

namespace BoardKings.GUI.TrainPanel.PlayerList
{
    public class TrainListItemWrapper
    {
        public TrainListItemWrapper(BasePlayer playerData)
        {
            PlayerData = playerData;
            ItemType = TrainListItemType.Player;
        }

        public TrainListItemWrapper(TrainListItemType itemType)
        {
            ItemType = itemType;
        }

        public BasePlayer PlayerData { get; private set; }

        public TrainListItemType ItemType { get; private set; }
	}
}
