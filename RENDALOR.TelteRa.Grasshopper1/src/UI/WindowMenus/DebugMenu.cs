/*
 * Builds the gray Debug drop-down with three items: hiding components that have no icon from the
 * ribbon, purging placeholder components, and turning sample rendering on or off. The Prettify
 * item flips the IsRibbonPretty property. Its setter changes proxy exposures through a lazily
 * built cache of each iconless proxy's original exposure, then refreshes the toolbar. The sample
 * item flips a shared display setting and reinitializes the matching background-worker components
 * in the active document. The purge item is added only when the loaded Grasshopper assembly
 * reports a major version of 7 or higher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RENDALOR.TelteRa.Grasshopper1.Components;
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Purgers;
using RENDALOR.TelteRa.RhinoCommon5.Display;
using Grasshopper;
using Grasshopper.Kernel;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WindowMenus
{
    internal class DebugMenu : MenuItem
    {
        /// <summary>
        /// Starts false, so the ribbon shows every component until Prettify is first clicked; only
        /// the IsRibbonPretty setter changes it.
        /// </summary>
        private bool _isRibbonPretty;
        private System.Windows.Forms.ToolStripMenuItem _prettifyMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _sampleModeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _purgePlaceholdersMenuItem;

        public DebugMenu()
            : base(Captions.MainMenu_Debug, Captions.MainMenu_DebugTooltip)
        {
            ForeColor = System.Drawing.Color.Gray;

            _prettifyMenuItem = new MenuItem(
                "Prettify",
                "Hides or shows WIP components in the Grasshopper ribbon menu.",
                null,
                () =>
                {
                    // Going through the property rather than the field is what hides or restores
                    // the components; the check mark is then synced from the new value.
                    IsRibbonPretty = !IsRibbonPretty;
                    _prettifyMenuItem.Checked = IsRibbonPretty;
                    Invalidate();
                });
            _prettifyMenuItem.Checked = IsRibbonPretty;
            DropDownItems.Add(_prettifyMenuItem);

            // Reads the major version of the assembly that defines GH_Document, which is the
            // Grasshopper actually loaded at runtime.
            var grasshopperVersion = Assembly.GetAssembly(typeof(GH_Document)).GetName().Version.Major;
            if (grasshopperVersion >= 7)
            {
                _purgePlaceholdersMenuItem = new MenuItem(
                    "Purge Placeholders",
                    "Removes all placeholder components from the Grasshopper document.",
                    null,
                    () => PurgePlaceholders());
                DropDownItems.Add(_purgePlaceholdersMenuItem);
            }

            _sampleModeMenuItem = new MenuItem(
                "Render Samples",
                "Activates or deactivates the display of computed samples.",
                null,
                () =>
                {
                    // Flip sample visibility.
                    RhinoDisplaySettings.Current.ShowSamples = !RhinoDisplaySettings.Current.ShowSamples;

                    // Update menu label.
                    _sampleModeMenuItem.Checked = RhinoDisplaySettings.Current.ShowSamples;

                    // Reinitialize all ghcomp solvers.
                    var guid = new Guid("{A903E72B-0F82-4EFE-9B46-7E0004BBFC4F}");
                    // If the canvas has no document, doc is null, the null-conditional chain makes
                    // defs null, and no component is touched.
                    var doc = Instances.ActiveCanvas.Document;
                    // An object is reinitialized only if its ComponentGuid equals the fixed id and
                    // it is also a GHC_BackgroundWorker; every other object is skipped.
                    var defs = doc?
                        .Objects
                        .Where(c => c.ComponentGuid.Equals(guid))
                        .OfType<GHC_BackgroundWorker>();
                    if (defs != null)
                    {
                        foreach (var def in defs)
                        {
                            def.ReinitializeJobs(true, true);
                        }
                    }
                });
            // The initial check state reflects the shared setting as it stands when the menu is
            // built.
            _sampleModeMenuItem.Checked = RhinoDisplaySettings.Current.ShowSamples;
            DropDownItems.Add(_sampleModeMenuItem);
        }

        private bool IsRibbonPretty
        {
            get => _isRibbonPretty;

            set
            {
                // Both hiding and restoring refresh the toolbar.
                if (!value)
                {
                    ShowIconlessComponents();
                    GrasshopperClient.RefreshToolBar();
                }
                else
                {
                    HideIconlessComponents();
                    GrasshopperClient.RefreshToolBar();
                }

                // The field is stored only after the exposures have changed; the drop-down items
                // and the menu are then redrawn so the Prettify check mark repaints.
                _isRibbonPretty = value;

                foreach (var item in DropDownItems.OfType<System.Windows.Forms.ToolStripMenuItem>())
                    item.Invalidate();
                Invalidate();
            }
        }

        /// <summary>
        /// Maps each proxy that had no icon when the cache was built to the exposure it had at that
        /// moment; it stays null until the first hide or show.
        /// </summary>
        private Dictionary<IGH_ObjectProxy, GH_Exposure> IconlessProxies
        {
            get;
            set;
        }

        /// <summary>
        /// The snapshot is taken once, so proxies registered later or icons changed later are not
        /// picked up, and restoring returns to the exposures recorded here.
        /// </summary>
        private void InitializeProxyCache()
        {
            IconlessProxies = new Dictionary<IGH_ObjectProxy, GH_Exposure>();
            foreach (var proxy in Instances.ComponentServer.ObjectProxies.Where(proxy => proxy.Icon == null))
            {
                IconlessProxies[proxy] = proxy.Exposure;
            }
        }

        private void HideIconlessComponents()
        {
            if (IconlessProxies == null)
            {
                InitializeProxyCache();
            }
            foreach (var pair in IconlessProxies)
            {
                // The original exposure stays in the dictionary value, which is what
                // ShowIconlessComponents writes back.
                pair.Key.Exposure = GH_Exposure.hidden;
            }
        }

        private void ShowIconlessComponents()
        {
            if (IconlessProxies == null)
            {
                InitializeProxyCache();
            }
            foreach (var pair in IconlessProxies)
            {
                pair.Key.Exposure = pair.Value;
            }
        }

        /// <summary>
        /// Does nothing when there is no current session or its IsPlaceholder flag is false;
        /// otherwise it passes the session's document to a new purger with false as the second
        /// argument.
        /// </summary>
        private void PurgePlaceholders()
        {
            var session = GrasshopperSession.Current;
            if (session != null && session.IsPlaceholder)
            {
                var purger = new PlaceholderComponentPurger();
                purger.Purge(session.Document, false);
            }
        }
    }
}
