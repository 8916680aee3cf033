/*
 * Marks a class, possibly several times, with an optional alias; the parameterless form leaves
 * Alias null.
 */
using System;

namespace RENDALOR.UI.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class NavigationAttribute : Attribute
    {
        public NavigationAttribute()
        {
        }

        public NavigationAttribute(string alias)
        {
            Alias = alias;
        }

        public string Alias { get; }
    }
}
