/*
 * Three empty state types for the piggy bank mini-game. Each inherits all its behaviour from
 * BaseMiniGameState and differs from the others only by its type.
 */
using BoardKings.MiniGames.BaseMiniGame.StateMachine;

namespace BoardKings.MiniGames.PiggyBank.StateMachine
{
    public class MiniGamePiggyBankIdleState : BaseMiniGameState
    {
    }

    public class MiniGamePiggyBankHitState : BaseMiniGameState
    {
    }

    public class MiniGamePiggyBankRecoilState : BaseMiniGameState
    {
    }
}
