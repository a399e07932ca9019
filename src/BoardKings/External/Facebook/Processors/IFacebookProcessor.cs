
/*
 * A processor whose running Facebook work is exposed as a promise.
 */
namespace BoardKings.External.Facebook.Processors
{
    public interface IFacebookProcessor : BoardKings.Game.Processor.IProcessor
    {
        strange.extensions.promise.api.IPromise CurrentProcess { get; }
    }
}
