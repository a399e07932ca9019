/*
 * Exception type for trial service responses, adding no members.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Trial.Communication
{
    public class TrialResponseException : RemoteServiceResponseException
    {
    }
}
