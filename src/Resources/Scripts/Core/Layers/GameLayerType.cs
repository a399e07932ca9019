namespace BoardKings.Game.Layers
{
    /// <summary>
    /// The layers of the game world (their depths are BoardKingsConfiguration.WorldLayers); the scenes choose them.
    /// </summary>
    public enum GameLayerType
    {
    }
}
