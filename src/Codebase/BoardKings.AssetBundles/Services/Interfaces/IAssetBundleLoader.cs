using RSG;

namespace BoardKings.AssetBundles
{
    /// <typeparam name="TBundleObject">Type of the returned object</typeparam>
    /// <typeparam name="TBundleData">Type of the input object to be loaded remotely</typeparam>
    public interface IAssetBundleLoader<TBundleObject, TBundleData>
    {
        void Initialize(string assetBundleBaseUrl);
        IPromise<TBundleObject> GetAssetBundlePromise(TBundleData bundleAssetData);
        void Reset();
    }
}
