/*
 * Serializable base for bundle records, made of an ID of a convertible and comparable type, a
 * version, and an overridable name.
 */
using System;

namespace BoardKings.AssetBundles
{
    [Serializable]
    public abstract class AssetBundleData<T> where T : IConvertible, IComparable
    {
        public T Id;
        public int Version;

        public virtual string Name { get; set; }
    }
}
