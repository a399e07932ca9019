/*
 * Asset getter for PlatformerProgressionBundle keyed by string, with an Initialize step.
 */
using BoardKings.AssetBundles;
using BoardKings.Platformer;

namespace BoardKings.Platformer.Progression
{
    public interface IPlatformerProgressionProvider : IAssetGetter<PlatformerProgressionBundle, string>
    {
        void Initialize();
    }
}
