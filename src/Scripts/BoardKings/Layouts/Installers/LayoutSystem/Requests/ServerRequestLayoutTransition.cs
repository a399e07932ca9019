/*
 * Layout transition request that adds nothing to BaseServerRequest.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace BoardKings.Layouts
{
    public class ServerRequestLayoutTransition : BaseServerRequest { }
}
