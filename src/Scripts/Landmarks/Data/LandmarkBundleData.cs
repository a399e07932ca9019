/*
 * Asset bundle descriptor for landmarks keyed by Int32. Its Name comes from the serialized
 * AssetBundleName field.
 */
using BoardKings.AssetBundles;
using System;

namespace BoardKings.Landmarks.Data
{
    [Serializable]
    public class LandmarkBundleData : AssetBundleData<Int32>
    {
        public string AssetBundleName;

        #region Implemented abstract members of AssetBundleData

        public override string Name
        {
            get
            {
                return AssetBundleName;
            }
        }
        #endregion
    }
}
