/*
 * Resolves bitmaps by Guid or by icon alias and caches them in Bitmaps. Each type passed to
 * Register gets a case-insensitive ResourceManager. RetrieveIcon first checks the Guid cache, then
 * asks the managers for the alias, and stores any hit under the Guid so later lookups skip the
 * managers.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Resources;
using RENDALOR.Reflection;
using RENDALOR.Helpers;
using System.Reflection;

namespace RENDALOR.UI.WPF.Runtime
{
    public class ResourceMapper
    {
        protected readonly ConcurrentDictionary<Type, ResourceManager> ResourceManagers = new ConcurrentDictionary<Type, ResourceManager>();

        public readonly ConcurrentDictionary<Guid, Bitmap> Bitmaps = new ConcurrentDictionary<Guid, Bitmap>();

        public void Register(string resourceFileName, Assembly assembly)
        {
            // The type is looked up by its exact, case-sensitive name without throwing, so an
            // unknown name registers nothing.
            var type = assembly.GetType(resourceFileName, false, false);
            if (type == null) return;
            Register(type);
        }

        public void Register(Type resources)
        {
            // Registering the same type again replaces its manager.
            ResourceManagers[resources] = new ResourceManager(resources)
            {
                IgnoreCase = true,
            };
        }

        protected void RegisterBitmap(Guid id, Bitmap bitmap)
        {
            Bitmaps[id] = bitmap;
        }

        public Bitmap RetrieveBitmap(IIdentifiableSignature signature)
        {
            return RetrieveBitmap(signature.Id);
        }

        public Bitmap RetrieveBitmap(Guid id)
        {
            if (!Bitmaps.TryGetValue(id, out Bitmap bitmap)) return null;
            return bitmap;
        }

        public Bitmap RetrieveIcon(IIdentifiableSignature signature)
        {
            return RetrieveIcon(signature.Icon, signature.Id);
        }

        public Bitmap RetrieveIcon(string alias, Guid? id)
        {
            if (string.IsNullOrEmpty(alias))
            {
                return null;
            }

            Bitmap retVal = null;
            if (id.HasValue && Bitmaps.TryGetValue(id.Value, out retVal))
            {
                return retVal;
            }

            var underscored = alias.Replace(' ', '_');
            var camelCased = alias.ApplyStringConvention(StringConvention.Camel);
            // Each manager is asked for the alias with spaces turned into underscores, then in
            // camel case, and the first bitmap found wins; ConcurrentDictionary gives no set
            // order, so when several managers hold the name, which one answers is not fixed.
            foreach (var manager in ResourceManagers.Values)
            {
                retVal = manager.GetObject(underscored) as Bitmap ?? manager.GetObject(camelCased) as Bitmap;
                if (retVal != null)
                {
                    break;
                }
            }

            if (retVal == null)
            {
                return null;
            }

            // Without an id the found bitmap is returned but not cached, so the next call searches
            // the managers again.
            if (id.HasValue)
            {
                RegisterBitmap(id.Value, retVal);
            }

            return retVal;
        }
    }
}
