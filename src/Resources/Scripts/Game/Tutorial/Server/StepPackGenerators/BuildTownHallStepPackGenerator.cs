/*
 * Pack for the town hall step: a single upgrade answer with no follow-up quests, whose skip
 * upgrades the first current quest's building.
 */
using BoardKings.Commands.Interfaces;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public class BuildTownHallStepPackGenerator : BaseStepPackGenerator<TutorialBuildTownHallCommand>
    {
        protected override IBakedResponse[] GetBakedResponses()
        {
            return new IBakedResponse[]
            {
                new BakedUpgradeResponse()
            };
        }
    }
}
