/*
 * Keeps the gatcha box view in step with the vending-machine state and the player's position.
 * While the machine is locked, the box appears once the score reaches the unlock amount. Once it
 * is unlocked, the box appears only in the first-box state when that price is zero. Separately,
 * the box is closed up while the player stands on, enters or steps onto a gatcha tile on their own
 * board. It is reopened when the gatcha is hidden away from that tile. Listeners are added in
 * OnRegister and removed in OnRemove, so they live only while the mediator is registered.
 */
using BoardKings.Board;
using BoardKings;
using BoardKings.Building;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings
{
    public class GatchaTileBoxMediator : Mediator
    {
        [Inject]
        public GatchaTileBoxView MediatedView { get; private set; }
        [Inject]
        public IPlayerModel PlayerModel { get; set; }
        [Inject]
        public IBoardModel BoardModel { get; set; }
        [Inject]
        public IVendingMachineModel VendingMachineModel { get; private set; }
        [Inject]
        public VendingMachineEnterAnimationStartedSignal VendingMachineEnterAnimationStartedSignal { get; private set; }
        [Inject]
        public HideGatchaSignal HideGatchaSignal { get; private set; }
        [Inject]
        public PlayerSteppedSignal PlayerSteppedSignal { get; private set; }
        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        /// <summary>
        /// True when the building attached to the player's current board index is a gatcha
        /// building; a missing attachment or missing building data counts as not on the tile.
        /// </summary>
        private bool IsOnVendingTile
        {
            get
            {
                var buildingData = BoardModel.GetAttachedBuilding(PlayerModel.CurrentOnBoardIndex);

                if (buildingData == null || buildingData.BuildingData == null)
                {
                    return false;
                }

                return buildingData.BuildingData.Type == BuildingType.Gatcha;
            }
        }

        public override void OnRegister()
        {
            VendingMachineEnterAnimationStartedSignal.AddListener(OnEnteringVendingMachine);
            HideGatchaSignal.AddListener(OnExitVendingMachine);
            PlayerSteppedSignal.AddListener(OnPlayerStepped);
            PlayerDataChangedSignal.AddListener(OnPlayerDataChanged);

            base.OnRegister();
        }

        public override void OnRemove()
        {
            VendingMachineEnterAnimationStartedSignal.RemoveListener(OnEnteringVendingMachine);
            HideGatchaSignal.RemoveListener(OnExitVendingMachine);
            PlayerSteppedSignal.RemoveListener(OnPlayerStepped);
            PlayerDataChangedSignal.RemoveListener(OnPlayerDataChanged);

            base.OnRemove();
        }

        /// <summary>
        /// Visibility is set from IsNextBoxFree first, then OnPlayerDataChanged may override it
        /// while the machine is still locked, and a closed state is applied last if the player
        /// already stands on the gatcha tile.
        /// </summary>
        public override void OnEnabled()
        {
            base.OnEnabled();

            MediatedView.SetBoxVisibility(IsNextBoxFree());
            OnPlayerDataChanged();

            if (IsOnVendingTile)
            {
                MediatedView.SetCloseState(true);
            }
        }

        /// <summary>
        /// Only the first-box state can yield a free box; outside it this returns false even when
        /// unlocked.
        /// </summary>
        private bool IsNextBoxFree()
        {
            if (!VendingMachineModel.IsGatchaUnlocked)
            {
                return false; // No free box until vending machine is unlocked
            }

            if (VendingMachineModel.IsGatchaFirstBoxState)
            {
                return VendingMachineModel.FirstBoxStatePrice.IsZero;
            }

            return false;
        }

        /// <summary>
        /// Applies only before unlock. For example, a score of 40 against an unlock amount of 50
        /// hides the box, and a score of 50 or more shows it. After unlock this handler leaves
        /// visibility to IsNextBoxFree.
        /// </summary>
        private void OnPlayerDataChanged()
        {
            if (VendingMachineModel.IsGatchaUnlocked)
            {
                return;
            }

            var isNotEnoughBunnies = PlayerModel.Score < VendingMachineModel.BunniesToUnlockAmount;
            MediatedView.SetBoxVisibility(!isNotEnoughBunnies);
        }

        private void OnEnteringVendingMachine()
        {
            if (VendingMachineModel.IsGatchaUnlocked)
            {
                MediatedView.SetCloseState(true);
            }
        }

        /// <summary>
        /// Visibility is recomputed before the close flag is cleared, and the close flag stays set
        /// if the player is still on a gatcha tile.
        /// </summary>
        private void OnExitVendingMachine()
        {
            MediatedView.SetBoxVisibility(IsNextBoxFree());

            if (!IsOnVendingTile)
            {
                MediatedView.SetCloseState(false);
            }
        }

        /// <summary>
        /// Steps on boards other than the player's own leave the box state untouched.
        /// </summary>
        private void OnPlayerStepped(PlayerStepMoveData stepData)
        {
            if (BoardModel.IsOwnBoard)
            {
                MediatedView.SetCloseState(stepData.BuildingType == BuildingType.Gatcha);
            }
        }
    }
}
