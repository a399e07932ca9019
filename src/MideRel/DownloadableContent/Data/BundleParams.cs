/*
 * Immutable parameter objects for bundle downloads. BasicBundleData holds a URL and a version.
 * BundleDownloadParams adds a bundle name, timeout, CRC and cache flag, all set only through the
 * constructors.
 */
namespace MideRel.DownloadableContent.Data
{
    public class BasicBundleData
    {
        public BasicBundleData(string url, int bundleVersion)
        {
            Url = url;
            BundleVersion = bundleVersion;
        }

        public string Url { get; private set; }

        public int BundleVersion { get; private set; }
    }

    public class BundleDownloadParams : BasicBundleData
    {
        public BundleDownloadParams(string url, string bundleName, int bundleVersion,
            float timeoutSecs = -1, uint crc = 0, bool ignoreIfCached = false) : base(url, bundleVersion)
        {
            BundleName = bundleName;
            TimeoutSecs = timeoutSecs;
            Crc = crc;
            IgnoreIfCached = ignoreIfCached;
        }

        public string BundleName { get; private set; }

        public float TimeoutSecs { get; private set; }

        public uint Crc { get; private set; }

        public bool IgnoreIfCached { get; private set; }
    }
}
