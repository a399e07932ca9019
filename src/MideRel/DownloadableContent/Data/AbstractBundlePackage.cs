using UnityEngine;

namespace MideRel.DownloadableContent.Data
{
    /// <summary>
    /// A downloaded asset bundle; derived packages get their [BundleMember] properties loaded from it.
    /// </summary>
    public abstract class AbstractBundlePackage
    {
        public AssetBundle AssetBundle { get; set; }

        public string Error { get; set; }

        public bool IsTimedout { get; set; }
    }
}
