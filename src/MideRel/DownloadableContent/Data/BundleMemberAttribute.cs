/*
 * Attribute that can only be placed on properties and carries a name string, read back through
 * Name.
 */
using System;

namespace MideRel.DownloadableContent.Data
{
    [AttributeUsage(AttributeTargets.Property)]
    public class BundleMemberAttribute : Attribute
    {
        public BundleMemberAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
