/*
 * Supplies the baked responses for the tutorial step keyed by TutorialWaitForTrainQuestCommand:
 * three dice-throw entries, then an upgrade response whose callback sets the quest list according
 * to the NoCash feature flag.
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
    public class WaitForTrainQuestStepPackGenerator : BaseStepPackGenerator<TutorialWaitForTrainQuestCommand>
    {
        protected override IBakedResponse[] GetBakedResponses()
        {
            return new IBakedResponse[]
            {
                StepGenerationUtils.GenerateDiceThrowToPathTile(6),
                StepGenerationUtils.GenerateDiceThrowToPathTile(13),
                StepGenerationUtils.GenerateDiceThrowToPathTile(1),

                StepGenerationUtils.GenerateBakedUpgradeResponse(null, 
                (response, data, context) => 
                {
                    // Both the quest builder and its argument follow NoCash: when set,
                    // TownHallExpansionQuest(true) is used; otherwise TownHallBuildQuest(false).
                    BuildingUpgradeData townHallQuest = context.FeatureFlagsModel.NoCash ? TutorialConsts.TownHallExpansionQuest(true) :
                                                                                           TutorialConsts.TownHallBuildQuest(false);

                    // The one-element list overwrites NewQuests on the response instead of adding
                    // to it.
                    response.NewQuests = new List<BuildingUpgradeData>() {townHallQuest};
                })
            };
        }
    }
}
