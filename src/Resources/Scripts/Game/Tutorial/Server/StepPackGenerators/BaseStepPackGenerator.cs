/*
 * Registers its generated answers as one pack keyed by T. Running it twice on one sequence throws
 * from RegisterPack.
 */
using BoardKings.Commands.Interfaces;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public abstract class BaseStepPackGenerator<T> : IStepPackGenerator where T : class
    {
        public void AddBakedResponses(BakedResponsesSequence target)
        {
            target.RegisterPack<T>(GetBakedResponses());
        }

        protected abstract IBakedResponse[] GetBakedResponses();
    }
}
