/*
 * Keeps the gatcha tile's unlock-requirement text in step with the vending machine model and the
 * player's score. On enable it writes the required amount, shows the text only while the gatcha is
 * locked, and then applies the score check. Each player-data change applies the score check again.
 * A hide-gatcha signal always turns the text off. Both listeners are added in OnRegister, so they
 * exist before any enable.
 */
using BoardKings.Board;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Utils.StrangeIOC;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Path
{
    public class GatchaTileMediator : BaseMediator<GatchaTileView>
    {
        [Inject] public IPlayerModel PlayerModel { get; set; }
        [Inject] public IBoardModel BoardModel { get; set; }
        [Inject] public IVendingMachineModel VendingMachineModel { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();

            AddListener<HideGatchaSignal>(OnExitVendingMachine);
            AddListener<PlayerDataChangedSignal>(OnPlayerDataChanged);
        }

        public override void OnEnabled()
        {
            base.OnEnabled();

            MediatedView.SetBunniesRequirementLabel(VendingMachineModel.BunniesToUnlockAmount);
            MediatedView.SetTileTextState(!VendingMachineModel.IsGatchaUnlocked);

            OnPlayerDataChanged();
        }

        private void OnPlayerDataChanged()
        {
            // Once unlocked, score changes leave the text in whatever state it already has.
            if (VendingMachineModel.IsGatchaUnlocked)
            {
                return;
            }

            // The text shows only while the score is below the required amount: with 5 required, a
            // score of 3 shows it and a score of 5 hides it.
            bool shouldBeVisible = PlayerModel.Score < VendingMachineModel.BunniesToUnlockAmount;
            MediatedView.SetTileTextState(shouldBeVisible);
        }

        private void OnExitVendingMachine()
        {
            MediatedView.SetTileTextState(false);
        }
    }
}
