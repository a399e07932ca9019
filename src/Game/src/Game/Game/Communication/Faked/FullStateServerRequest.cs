/*
 * Holds the hashes FullStateRequestHasher computes per part, plus the player's board index; a null
 * hash marks a part with no local data.
 */
using BoardKings.Economy;

namespace BoardKings.Game.Communication.Fake
{
    public class FullStateServerRequest
    {
        public string BoardHash { get; set; }
        public string ResourcesHash { get; set; }
        public string QuestsHash { get; set; }
        public string RemoteTilesHash { get; set; }
        public int PlayerPosition { get; set; }
    }
}
