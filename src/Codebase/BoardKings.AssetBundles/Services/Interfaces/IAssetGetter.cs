/*
 * Generic asynchronous lookup: an id of any type yields an RSG promise of the asset.
 */
using RSG;

namespace BoardKings.AssetBundles
{
	public interface IAssetGetter<TBundleObject, TAssetIdType>
	{
		IPromise<TBundleObject> GetAsset(TAssetIdType assetId);
    }
}
