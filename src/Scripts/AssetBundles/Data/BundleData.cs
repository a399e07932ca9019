/*
 * Serializable bundle record with a string ID and an integer version.
 */
using System;

namespace BoardKings.AssetBundles
{
    [Serializable]
    public class BundleData
    {
        public string Id;
        public int Version;
    }
}
