/*
 * Abstract base for loaders tied to one Assembly, which is publicly settable; it names itself
 * after that assembly and offers two empty virtual hooks for subclasses to override.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace RENDALOR.Runtime
{
    public abstract class AssemblyLoader
    {
        protected AssemblyLoader() { }
        public Assembly Assembly { get; set;  }

        public override string ToString()
        {
            // With Assembly unset (null), this yields "Assembly Loader".
            return (Assembly?.ToString() ?? "Assembly") + " Loader";
        }

        public virtual void OnCompletedAnalysis(ConcurrentDictionary<Type, Attribute[]> assemblyTypes)
        {
             
        }

        public virtual void Initialize()
        {
             
        }
    }
}
