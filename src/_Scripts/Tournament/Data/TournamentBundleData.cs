/*
 * Serializable tournament asset bundle record; its read-only Name always returns the
 * AssetBundleName field, so the two cannot differ.
 */
using System;
using BoardKings.AssetBundles;

namespace BoardKings.Tournament.Data
{
    [Serializable]
    public class TournamentBundleData : AssetBundleData<string>
    {
        public int AssetBundleVersion;
        public string AssetBundleName;

        public override string Name
        {
            get { return AssetBundleName; }
        }
    }
}
