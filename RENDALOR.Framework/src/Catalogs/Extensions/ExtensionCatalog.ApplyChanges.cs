/*
 * Tells the registered modifiers that changes have been applied, passing each cached extension's
 * installed state, and has a static helper that persists the configuration.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RENDALOR.Alerts;

namespace RENDALOR.Catalogs.Extensions
{
    public sealed partial class ExtensionCatalog : Catalog<ExtensionItem, Extension>, IAlertEmitter
    {
        /// <summary>
        /// Modifier keys with no cached item are skipped without any notice.
        /// </summary>
        private async Task ApplyChangesAsync(CancellationToken cancel)
        {
            foreach (var pair in Modifiers)
            {
                // first, get the item
                if (TryGetCachedItem(pair.Key, out var item))
                {
                    foreach (var Modifier in pair.Value)
                    {
                        // Each call is awaited before the next one starts, so modifiers run one at
                        // a time and all of them receive the same cancellation token.
                        await Modifier.OnChangesAppliedAsync(item.IsInstalled, cancel);
                    }
                }
            }
        }

        private static async Task WriteConfig()
        {
            await Configuration.WriteAsync();
        }
    }
}
