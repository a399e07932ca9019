/*
 * An asset getter specialised to ProgressionMapBundle, with string as its second type argument.
 */
using BoardKings.AssetBundles;

namespace BoardKings.ProgressionMap
{
    public interface IProgressionMapGetter : IAssetGetter<ProgressionMapBundle, string>
    {
    }
}
