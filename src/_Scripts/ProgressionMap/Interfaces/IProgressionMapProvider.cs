/*
 * Combines progression map lookup with string-keyed bundle getting; Initialize takes a LayoutMap,
 * and LayoutMap is readable.
 */
using BoardKings.AssetBundles;
using BoardKings.LoginSettings;

namespace BoardKings.ProgressionMap
{
    public interface IProgressionMapProvider : IProgressionMapGetter, IAssetGetter<ProgressionMapBundle, string>
    {
        void Initialize(LayoutMap layoutMap);
        LayoutMap LayoutMap { get; }
    }
}
