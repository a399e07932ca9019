/*
 * Holds local and remote bundle manifests; the service builds the local one itself and the caller
 * hands in the remote one.
 */
namespace BoardKings.AssetBundles
{
    public interface IAssetBundleService
    {
        BKAssetBundleManifest LocalManifest { get; }
        BKAssetBundleManifest RemoteManifest { get; }
        
        void InitializeLocalManifest();
        void InitializeRemoteManifest(BKAssetBundleManifest remoteManifest);
    }
}
