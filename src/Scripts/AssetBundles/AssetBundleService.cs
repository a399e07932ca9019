/*
 * Holds two bundle manifests. The local one is read from a Resources asset at a fixed path, and
 * the remote one is handed in by the caller. Each stays null until its initialize method runs.
 */
using UnityEngine;

namespace BoardKings.AssetBundles
{
    public class AssetBundleService : IAssetBundleService
    {
        public const string LOACAL_MANIFEST_LOAD_PATH = "LocalAssetBundleManifest";

        public BKAssetBundleManifest LocalManifest { get; private set; }
        public BKAssetBundleManifest RemoteManifest { get; private set; }

        public void InitializeLocalManifest()
        {
            LocalManifest = Resources.Load<BKAssetBundleManifestScriptable>(LOACAL_MANIFEST_LOAD_PATH).AssetBundleManifest;
        }

        public void InitializeRemoteManifest(BKAssetBundleManifest remoteManifest)
        {
            RemoteManifest = remoteManifest;
        }
    }
}
