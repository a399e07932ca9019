/*
 * Configurable that holds loading-screen tips; the constructor sets an empty array, so Tips is not
 * null by default.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.Game.StartupSequence.Context
{
    public class LoadingConfiguration : IConfigurable
    {
        public string[] Tips
        {
            get; set;
        }

        public LoadingConfiguration()
        {
            Tips = new string[0];
        }
    }
}
