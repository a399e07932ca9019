/*
 * Starts a normal dice throw. With energy at zero or below it reports a NoRolls status and opens
 * the out-of-rolls flow; otherwise it reports PlayerMoving and asks the game server mediator for a
 * throw.
 */
using BoardKings.Dice.Signals;
using BoardKings.Game.Communication;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Player;
using strange.extensions.command.impl;

namespace BoardKings.Dice.Commands
{
    class RequestDiceThrowCommand : Command
    {
        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; set; }

        [Inject]
        public StartOutOfRollsSignal StartOutOfRollsSignal { get; private set; }

        [Inject]
        public ThrowDiceStatusSignal ThrowDiceStatusSignal { get; private set; }

        public override void Execute()
        {
            if (PlayerModel.Energy <= 0)
            {
                ThrowDiceStatusSignal.Dispatch(ThrowDiceStatusType.NoRolls);
                StartOutOfRollsSignal.Dispatch();
            }
            else
            {
                // The PlayerMoving status is sent before the server request is made.
                ThrowDiceStatusSignal.Dispatch(ThrowDiceStatusType.PlayerMoving);
                GameServerMediatorService.RequestThrowDice();
            }
        }
    }
}
