/*
 * Generator for any class command type T that supplies no baked responses: it returns an empty
 * array, not null.
 */
using BoardKings.Commands.Interfaces;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
  public class EmptyStepPackGenerator<T> : BaseStepPackGenerator<T> where T : class
  {
    /// <inheritdoc/>
    protected override IBakedResponse[] GetBakedResponses()
    {
      return new IBakedResponse[0];
    }
  }
}
