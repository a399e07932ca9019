/*
 * Shares a message under a title and returns a boolean result.
 */
namespace MideRel.ShareGame
{
    public interface IShareGameManager
    {
        bool ShareMessage(string title, string message);
    }
}
