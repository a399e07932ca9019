/*
 * Applies a normal dice-throw response to local state before the animated flow begins. Energy and
 * its timer, news, the vending machine, the king-steal model and any pending go-to card are
 * updated, and only then is StartDiceFlowSignal dispatched with the response. Analytics are sent
 * last, using the energy the player had before the server value replaced it.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.Cards.Context;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Gatcha;
using BoardKings.GUI.News.Signals;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Steal;
using MideRel.Extensions;
using strange.extensions.command.impl;

namespace BoardKings.Dice.Commands
{
    public class ResponseDiceThrowCommand : Command
    {
        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }        

        [Inject]
        public IKingStealModel KingStealModel { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IVendingMachineModel VendingMachineModel { get; private set; }

        [Inject]
        public CardContext CardContext { get; private set; }

        [Inject]
        public StartDiceFlowSignal StartDiceFlowSignal { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public ServerResponseDiceThrow ParamServerResponseDiceThrow { get; set; }

        [Inject]
        public LoadNewsSignal LoadNewsSignal { get; set; }

        public override void Execute()
        {
            // Captured before the overwrite below, since both the timer check and ReportAnalytics
            // need the old value.
            int previousPlayerEnergy = PlayerModel.Energy;

            // Example: with Energy and MaxEnergy both 50, a normal roll resets the timer base to
            // the current UTC time, while a diceless move or an Energy of 49 leaves it alone.
            bool moveFromFull = previousPlayerEnergy == PlayerModel.MaxEnergy && !(ParamServerResponseDiceThrow.IsDicelessMove);

            if (moveFromFull)
            {
                PlayerModel.EnergyTimer.ResetBase(System.DateTime.UtcNow);
            }

            // The server's energy value replaces the local one outright rather than being
            // subtracted from it.
            PlayerModel.Energy = ParamServerResponseDiceThrow.CurrentResources.Energy;
            PlayerDataChangedSignal.Dispatch();

            if (!ParamServerResponseDiceThrow.News.IsNullOrEmpty())
            {
                LoadNewsSignal.Dispatch(ParamServerResponseDiceThrow.News, false);
            }

            if (!ParamServerResponseDiceThrow.VendingMachineBoxes.IsNullOrEmpty())
            {
                VendingMachineModel.HandleLandedOnMachine(ParamServerResponseDiceThrow.VendingMachineBoxes,
                    ParamServerResponseDiceThrow.TicksToNextVendingMachineRefresh,
                    ParamServerResponseDiceThrow.IsFirstBoxPriceAllowed,
                    ParamServerResponseDiceThrow.FirstBoxPrice,
                    ParamServerResponseDiceThrow.VendingMachineId);
            }

            if (ParamServerResponseDiceThrow.CarrotKingPlayer != null)
            {
                KingStealModel.UpdateKing(ParamServerResponseDiceThrow.CarrotKingPlayer);
            }

            // Rolls-to-unlock is updated on every response, while the king changes only when the
            // response names one.
            KingStealModel.UpdateRollsToUnlock(ParamServerResponseDiceThrow.RollsToUnlockKing);

            // A go-to card stays active only while the current move comes from a card, and any
            // other roll drops it.
            if (CardContext.ActiveGoToCard != null && !CardContext.IsCurrentMoveFromCard)
            {
                CardContext.ActiveGoToCard = null;
            }

            StartDiceFlowSignal.Dispatch(ParamServerResponseDiceThrow);

            ReportAnalytics(previousPlayerEnergy);
        }

        public void ReportAnalytics(int previousPlayerEnergy)
        {
            int currentPlayerEnergy = ParamServerResponseDiceThrow.CurrentResources.Energy;
            // Example: energy 1 before and 0 after sends the out-of-rolls event, while 0 before
            // and 0 after does not, and no roll during the tutorial sends it.
            bool movedOutOfEnergy = previousPlayerEnergy > 0 && currentPlayerEnergy == 0;

            if (movedOutOfEnergy && !PlayerModel.IsOnTutorial)
            {
                BKAnalyticsEventOutOfRolls outOfRollsEvent = new BKAnalyticsEventOutOfRolls();
                BKAnalyticsManager.SendSessionEvent(outOfRollsEvent);
            }

            // Every response, diceless ones included, adds 1 to the player's TotalRolls people
            // property.
            var analyticsPartnerUpdateEvent = new BKAnalyticsComplexPeopleUpdateEvent();
            analyticsPartnerUpdateEvent.RegisterPersonData(PersonProperty.TotalRolls, 1, MixPanelPeopleActionType.add);

            BKAnalyticsManager.SendPeopleUpdate(analyticsPartnerUpdateEvent);
        }
    }
}
