/*
 * Select-perk request that adds a buy token to the shared request fields.
 */
using BoardKings.Game.Communication;
using BoardKings.GUI.LevelUp;

namespace BoardKings.LevelUp.Communication
{
    public class ServerRequestSelectUpgradePerk : BaseServerRequest
    {
        public string BuyToken { get; set; }
    }
}
