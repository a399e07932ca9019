/*
 * Keeps the vending machine tile view in step with game state. On register it shows the bunny
 * requirement and lock state, and closes up the tile if the player already stands on it. After
 * that it reacts to three signals. Entering the machine closes an unlocked tile, and hiding the
 * machine unlocks the tile and reopens it unless the player is still on it. On the player's own
 * board, each step closes the tile only when the step lands on the Gatcha building.
 */
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.Path
{
    public class GotchaTileMediator : BaseMediator<GotchaTileView>
    {
        [Inject]
        public IPlayerModel PlayerModel { get; set; }
        
        [Inject]
        public IBoardModel BoardModel { get; set; }
        
        [Inject]
        public IVendingMachineModel VendingMachineModel { get; private set; }
        
        [Inject]
        public VendingMachineEnterAnimationStartedSignal VendingMachineEnterAnimationStartedSignal { get; private set; }
        
        private bool IsOnVendingTile
        {
            // Looks up the building attached to the player's current board index and compares its
            // type with Gatcha.
            get { return BoardModel.GetAttachedBuilding(PlayerModel.CurrentOnBoardIndex).BuildingData.Type == BuildingType.Gatcha; }
        }

        public override void OnRegister()
        {
            base.OnRegister();
            AddListener<VendingMachineEnterAnimationStartedSignal>(OnEnteringVendingMachine);
            AddListener<HideGatchaSignal>(OnExitVendingMachine);
            AddListener<PlayerSteppedSignal, PlayerStepMoveData>(OnPlayerStepped);
            // SetTileState must run before any SetCloseState call, because the view's close logic
            // reads the unlocked flag that SetTileState stores.
            MediatedView.SetBunniesRequirementLabel(VendingMachineModel.BunniesToUnlockAmount);
            MediatedView.SetTileState(VendingMachineModel.IsGatchaUnlocked);

            if (IsOnVendingTile)
            {
                MediatedView.SetCloseState(true);
            }
        }

        private void OnEnteringVendingMachine()
        {
            // A locked tile shows its UI rather than the box, so there is nothing to close.
            if( VendingMachineModel.IsGatchaUnlocked )
            {
                MediatedView.SetCloseState(true);
            }
        }

        private void OnExitVendingMachine()
        {
            // Marks the tile unlocked on exit without reading the model again.
            MediatedView.SetTileState(true);

            if (!IsOnVendingTile)
            {
                MediatedView.SetCloseState(false);
            }
        }

        private void OnPlayerStepped(PlayerStepMoveData stepData)
        {
            // Steps on other players' boards leave the close state unchanged.
            if (BoardModel.IsOwnBoard)
            {
                MediatedView.SetCloseState(stepData.BuildingType == BuildingType.Gatcha);
            }
        }
    }
}
