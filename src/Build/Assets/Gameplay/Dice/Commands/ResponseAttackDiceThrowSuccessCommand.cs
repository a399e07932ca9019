/*
 * Handles a successful attack throw response: any news it carries is loaded first, and then the
 * attack dice flow starts with the same response.
 */
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.GUI.News.Signals;
using MideRel.Extensions;
using strange.extensions.command.impl;

namespace BoardKings.Dice.Commands
{
    public class ResponseAttackDiceThrowSuccessCommand : Command
    {
        [Inject]
        public StartAttackDiceFlowSignal StartAttackDiceFlowSignal { get; private set; }

        [Inject]
        public ServerResponseAttackThrowDice ParamServerResponseAttackThrowDice { get; private set; }

        [Inject]
        public LoadNewsSignal LoadNewsSignal { get; set; }

        public override void Execute()
        {
            // Only non-empty news is passed on, and the attack flow starts either way.
            if (!ParamServerResponseAttackThrowDice.News.IsNullOrEmpty())
            {
                LoadNewsSignal.Dispatch(ParamServerResponseAttackThrowDice.News, false);
            }

            StartAttackDiceFlowSignal.Dispatch(ParamServerResponseAttackThrowDice);
        }
    }
}
