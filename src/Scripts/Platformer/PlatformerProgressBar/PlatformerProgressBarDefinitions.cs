/*
 * Serializable colours and boss-bar gradient for the platformer progress bar.
 */
using UnityEngine;

namespace BoardKings.Platformer
{
    [System.Serializable]
    public class PlatformerProgressBarDefinitions
    {
        public Gradient BossBarGradient;
        public Color BarBaseColor;
        public Color TileIndicatorColor;
    }
}
