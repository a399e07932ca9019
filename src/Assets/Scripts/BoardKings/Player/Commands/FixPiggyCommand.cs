/*
 * Repairs the piggy bank on the player's own board: if the first piggy bank building is damaged,
 * it clears the damage flag and dispatches BuildingDataChangedSignal.
 */
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using strange.extensions.command.impl;

namespace BoardKings.Player.Commands
{
    public class FixPiggyCommand : Command
    {
        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }

        public override void Execute()
        {
            BuildingTileData piggyAvatarData = BoardModel.GetFirstBuildingByType(BuildingType.PiggyBank);
            // Does nothing when no piggy bank exists, when it is already undamaged, or when the
            // current board is not the player's own.
            bool isFixPiggyValid = piggyAvatarData != null && piggyAvatarData.BuildingData.IsDamaged && BoardModel.IsOwnBoard;
            if (!isFixPiggyValid)
            {
                return;
            }     
            
            piggyAvatarData.BuildingData.IsDamaged = false;
            BuildingDataChangedSignal.Dispatch();
        }
    }
}
