/*
 * Decides whether this assembly starts its own client when Grasshopper loads it, and if so, builds
 * that client and wires it into Grasshopper's canvas events. Grasshopper calls PriorityLoad, which
 * first calls CanLoad. If the companion Rhino plugin is present and loaded, CanLoad sets the sync
 * flag, and PriorityLoad then aborts without creating a client. Otherwise a new client replaces
 * the static one, registers this assembly's content and starts at once. Because the client is
 * static and shared across loader instances, every event handler is detached before it is attached
 * again.
 */
using System;
using System.Reflection;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Client.Resources;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using Rhino;
using Rhino.PlugIns;

namespace RENDALOR.TelteRa.Grasshopper1.Client.Compatibility
{
    /// <inheritdoc />
    public class ClientLoader : GH_AssemblyPriority
    {
        #region Members

        /// <summary>
        /// Set only by CanLoad, and only when the Rhino plugin is already loaded or loads on
        /// request.
        /// </summary>
        bool _isSyncedWithRhinoClient;
        static GrasshopperClient _client;

        #endregion

        #region GH_AssemblyPriority

        /// <inheritdoc />
        public override GH_LoadingInstruction PriorityLoad()
        {
            DebugHelpers.WriteLine(typeof(ClientLoader));

            if (!CanLoad())
                return GH_LoadingInstruction.Abort;
            if (_isSyncedWithRhinoClient)
                return GH_LoadingInstruction.Abort;

            try
            {
                // Detaches the previous client's handler so that a replaced client no longer runs
                // when a canvas is created.
                if (_client != null)
                    Instances.CanvasCreated -= _client.DeferredInitialization;

                var deferStart = false;

                _client = new GrasshopperClient(
                    new GrasshopperClientBootSettings(
                        true,
                        true,
                        true,
                        false,
                        true,
                        deferStart,
                        true));

                _client.Content.Register(Assembly.GetAssembly(typeof(ClientLoader)));

                // deferStart is false, so start and UI setup always run here rather than being
                // left to canvas creation.
                if (!deferStart)
                {
                    _client.Start();
                    _client.InitializeUserInterface();
                }

                // Removing before adding keeps each handler attached at most once.
                Instances.CanvasCreated -= _client.DeferredInitialization;
                Instances.CanvasCreated += _client.DeferredInitialization;
                GH_Canvas.WidgetListCreated -= _client.AddWidgets;
                GH_Canvas.WidgetListCreated += _client.AddWidgets;
                return GH_LoadingInstruction.Proceed;
            }
            catch (Exception ex)
            {
                // A failure is reported to the user, and control falls through to Abort below.
                GrasshopperClient.Notify(ex.Message);
            }
            return GH_LoadingInstruction.Abort;
        }

        bool CanLoad()
        {
            DebugHelpers.WriteLine(typeof(ClientLoader), caller: "CanLoad");

            var rhinoPluginID = new Guid(AssemblyResources.GUID_RhinoPlugin);

            if (PlugIn.PlugInExists(rhinoPluginID, out var rhinoPluginLoaded, out _)
                && (rhinoPluginLoaded || PlugIn.LoadPlugIn(rhinoPluginID)))
            {
                _isSyncedWithRhinoClient = true;
                return true;
            }

            // With no client yet, the lifted comparison null > 1 is false, so loading still
            // proceeds.
            if (_client?.Sessions.Count > 1)
            {
                Print($"loading failed: RENDALOR for Rhino was unreachable, and existing sessions were detected ({_client.Sessions.Count}).");
                return false;
            }

            return true;
        }

        #endregion

        static void Print(string message)
        {
            // Invoke marshals the write onto Rhino's main window thread.
            RhinoApp.MainApplicationWindow.Invoke(new Action(() => RhinoApp.WriteLine("RENDALOR for Grasshopper: " + message)));
        }
    }
}
