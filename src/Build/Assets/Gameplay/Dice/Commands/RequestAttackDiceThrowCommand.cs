/*
 * Starts an attack dice throw. The request goes to the server unless the player is both in jail
 * and out of energy; in that case the out-of-rolls flow starts and a NoRolls status is reported.
 */
using BoardKings.Dice.Signals;
using BoardKings.Game.Communication;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Player;
using strange.extensions.command.impl;

namespace BoardKings.Dice.Commands
{
    public class RequestAttackDiceThrowCommand : Command
    {
        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public StartOutOfRollsSignal StartOutOfRollsSignal { get; private set; }

        [Inject]
        public ThrowDiceStatusSignal ThrowDiceStatusSignal { get; private set; }

        public override void Execute()
        {
            // Energy alone does not block an attack throw: with 0 energy outside jail, the request
            // still goes out.
            if (PlayerModel.IsInJail && PlayerModel.Energy <= 0)
            {
                StartOutOfRollsSignal.Dispatch();
                ThrowDiceStatusSignal.Dispatch(ThrowDiceStatusType.NoRolls);
            }
            else
            {
                ThrowDiceStatusSignal.Dispatch(ThrowDiceStatusType.PlayerMoving);
                GameServerMediatorService.RequestAttackThrowDice();
            }
        }
    }
}
