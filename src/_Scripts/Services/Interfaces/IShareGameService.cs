/*
 * Shares the game with invite metadata, returning a bool result.
 */
using BoardKings.LoginSettings;

namespace BoardKings.Services
{
    public interface IShareGameService
    {
        bool ShareGame(InviteMetaData friendshipData);
    }
}
