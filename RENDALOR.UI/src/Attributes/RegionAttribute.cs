/*
 * Tags a class or interface with one or more region names, one per applied attribute, not
 * inherited by subclasses.
 */
using System;

namespace RENDALOR.UI.Attributes
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class RegionAttribute : Attribute
    {
        public RegionAttribute(string regionName)
        {
            RegionName = regionName;
        }

        public string RegionName { get; }
    }
}
