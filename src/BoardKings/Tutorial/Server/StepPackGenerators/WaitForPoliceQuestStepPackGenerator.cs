/*
 * Supplies the baked responses for the tutorial step keyed by TutorialWaitForPoliceQuestCommand:
 * two dice-throw entries, then an upgrade response whose callback attaches a quest.
 */
using BoardKings.Commands.Interfaces;
using System.Collections.Generic;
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
    public class WaitForPoliceQuestStepPackGenerator : BaseStepPackGenerator<TutorialWaitForPoliceQuestCommand>
    {
        protected override IBakedResponse[] GetBakedResponses()
        {
            return new IBakedResponse[]
            {
                StepGenerationUtils.GenerateDiceThrowToPathTile(15),
                StepGenerationUtils.GenerateDiceThrowToPathTile(3),
                StepGenerationUtils.GenerateBakedUpgradeResponse(null, 
                (response, data, context) => 
                {
                    BuildingUpgradeData policeQuest = TutorialConsts.TrainBuildQuest(context.FeatureFlagsModel.NoCash);

                    // Assigning a new list replaces any NewQuests already on the response rather
                    // than appending.
                    response.NewQuests = new List<BuildingUpgradeData>() {policeQuest};
                })
            };
        }
    }
}
