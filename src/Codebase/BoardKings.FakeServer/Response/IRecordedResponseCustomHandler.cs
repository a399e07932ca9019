/*
 * Turns a recorded request and response into a response object, under a handler id.
 */
namespace BoardKings.Game.ServerMock
{
    public interface IRecordedResponseCustomHandler
    {
        string HandlerId { get; }
        object HandleResponseObject(object requestObject, object responseObject);
    }
}
