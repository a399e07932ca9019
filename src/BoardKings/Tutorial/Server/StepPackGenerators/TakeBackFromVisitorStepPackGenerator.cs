/*
 * Supplies the responses for the tutorial step keyed by TutorialWaitForTrainQuestCommand
 * (TutorialTakeBackFromVisitorCommand here): the generic base class is bound to that command type,
 * and this override returns one baked response.
 */
using BoardKings.Commands.Interfaces;
using BoardKings.Dice.Communication;
using BoardKings.Tutorial.Commands;
using BoardKings.Tutorial.Server;
using BoardKings.Tutorial.Server.StepPackGenerators;
using MideRel.Extensions;
using UnityEngine;
using RSG;
using BoardKings.Building;
using BoardKings.Game.ServerMock.Server;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
    public class TakeBackFromVisitorStepPackGenerator : BaseStepPackGenerator<TutorialTakeBackFromVisitorCommand>
    {
        protected override IBakedResponse[] GetBakedResponses()
        {
            // A new array is built on every call, holding a single dice-throw entry built with the
            // argument 15.
            return new IBakedResponse[]
            {
                StepGenerationUtils.GenerateDiceThrowToBuildingId(15),
            };
        }
    }
}
