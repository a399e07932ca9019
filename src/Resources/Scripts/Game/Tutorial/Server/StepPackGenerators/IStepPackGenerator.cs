/*
 * Appends a pack of baked responses to a target sequence.
 */
namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public interface IStepPackGenerator
	{
		void AddBakedResponses(BakedResponsesSequence target);
	}
}
