/*
 * Asset getter for PlatformerBundle keyed by string, with an Initialize step.
 */
using BoardKings.AssetBundles;

namespace BoardKings.Platformer
{
    public interface IPlatformerProvider : IAssetGetter<PlatformerBundle, string>
    {
        void Initialize();
    }
}
