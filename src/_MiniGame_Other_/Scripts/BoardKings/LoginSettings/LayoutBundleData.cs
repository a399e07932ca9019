/*
 * Asset bundle data keyed by string, whose Name is its Id.
 */
using BoardKings.AssetBundles;
using System;

namespace BoardKings.LoginSettings
{

    [Serializable]
    public class LayoutBundleData : AssetBundleData<string>
    {
        public override string Name => Id;
    }
}
