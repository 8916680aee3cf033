/*
 * Connects a UI client to Grasshopper running inside Rhino: it supplies the host-specific types
 * the base client works with, maps settings types, loads content assemblies and opens a session
 * for each Grasshopper document. Startup is deferred. DeferredInitialization waits for the editor
 * to be shown, and OnDocumentEditorLoaded then runs the client start (for non-async boot),
 * finalizes content and builds the toolbar, the window menu, the shells and the host document
 * subscriptions in a fixed order. Menu setup uses reflection to put OnRecompute at the front of
 * the Recompute item's Click handlers, then checks for extension updates. Dispose detaches the
 * handlers attached during that setup.
 */
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI.Widgets;
using Grasshopper.Kernel;

using RENDALOR.Alerts;
using RENDALOR.Authentication;
using RENDALOR.Catalogs.Extensions;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Compatibility;
using RENDALOR.TelteRa.Grasshopper1.Components;
using RENDALOR.TelteRa.Grasshopper1.Reflection;
using RENDALOR.TelteRa.Grasshopper1.UI;
using static RENDALOR.TelteRa.Grasshopper1.UI.DisplayHelpers;
using RENDALOR.TelteRa.Grasshopper1.UI.WindowMenus;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Migration.ViewModels;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility.Display;
using RENDALOR.TelteRa.RhinoCommon5.Display;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals;
using static RENDALOR.TelteRa.RhinoCommon5.Serialization.Helpers;
using RENDALOR.TelteRa.RhinoCommon5.Spatial;
using RENDALOR.Runtime;
using RENDALOR.UI.Display;
using RENDALOR.UI.Shells;
using RENDALOR.UI.WPF;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.Shells;
using RENDALOR.Units;
using RENDALOR.Units.Length;

using NuGet.Versioning;

using Rhino;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;

using Unity;

using Menu = RENDALOR.TelteRa.Grasshopper1.UI.WindowMenus.Menu;

namespace RENDALOR.TelteRa.Grasshopper1.Runtime
{
    public sealed class GrasshopperClient : UIClient, IDisposable
    {
        #region Fields

        /// <summary>
        /// Dispatcher of the thread that runs Rhino's main window (or the editor), filled lazily by
        /// GetHostApplicationDispatcher and reused afterwards.
        /// </summary>
        private Dispatcher _rhinoDispatcher;
        /// <summary>
        /// Recompute menu item read from the editor by reflection, kept so Dispose can detach
        /// OnRecompute from it.
        /// </summary>
        private ToolStripMenuItem _recomputeButton;

        #endregion

        #region Properties

        /// <summary>
        /// Concrete types the base client uses in this host for content, converters, geometry and
        /// visual mapping.
        /// </summary>
        protected override Type ContentManagerType { get; } = typeof(GrasshopperContentManager);
        protected override Type ConverterManagerType { get; } = typeof(GrasshopperConverters);
        protected override Type GeometryProviderType { get; } = typeof(RhinoGeometryProvider);
        protected override Type VisualMapperType { get; } = typeof(RhinoVisualMapper);

        protected override Type SessionType { get; } = typeof(GrasshopperSession);
        protected override string Moniker { get; } = "RENDALOR.TelteRa";
        /// <summary>
        /// One mapper per client; static code reaches it through Parameters, which goes through
        /// Instance.
        /// </summary>
        private RENDALOR_ParameterMapper ParameterMapper { get; } = new RENDALOR_ParameterMapper();
        public FrontendManager Frontends { get; set; } = new FrontendManager();
        internal Menu Menu { get; private set; }
        internal CanvasToolbarInjector CanvasToolbar { get; private set; }

        public object SkinController { get; set; }

        #endregion

        #region Constructors

        public GrasshopperClient(ClientBootSettings settings) : base(settings)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Cast of the shared Client.Instance, so it is null when the running client is of another
        /// type, and Parameters then throws.
        /// </summary>
        public static new GrasshopperClient Instance { get { return Client.Instance as GrasshopperClient; } }
        internal static RENDALOR_ParameterMapper Parameters { get { return Instance.ParameterMapper; } }

        /// <summary>
        /// The lambda is invoked on the main window's thread, so Dispatcher.FromThread yields that
        /// thread's dispatcher or null if it has none. In that case the document editor's thread is
        /// tried, when an editor exists. Once a dispatcher is found, later calls return the cached
        /// one without invoking; the result can still be null.
        /// </summary>
        public override Dispatcher GetHostApplicationDispatcher()
        {
            Action SetDispatcher = () =>
            {
                Thread thread = Thread.CurrentThread;
                while (thread.GetApartmentState() != ApartmentState.STA) ;
                _rhinoDispatcher = Dispatcher.FromThread(thread);
            };

            if (_rhinoDispatcher is null)
            {
                RhinoApp.MainApplicationWindow.Invoke(SetDispatcher);
                if (_rhinoDispatcher is null && Instances.IsDocumentEditor)
                    Instances.DocumentEditor.Invoke(SetDispatcher);
            }

            return _rhinoDispatcher;
        }

        protected override void InitializeSerializer()
        {
            base.InitializeSerializer();
            if (RhinoApp.ExeVersion >= 7) // Rhino 7+ serialization requires RhinoApp being either Rhino or Grasshopper itself to serialize base Rhino objects.
                SerializationHelpers.AddConverter(new GeometryBaseConverter());
        }

        public override void RegisterRequiredTypes()
        {
            base.RegisterRequiredTypes();

            // Maps the base settings types to their Rhino and Grasshopper versions in the
            // container, so resolving DefaultSettings gives GrasshopperDefaultSettings.
            Container.Register<DefaultSettings, GrasshopperDefaultSettings>();
            Container.Register<DisplaySettings, RhinoDisplaySettings>();
        }

        protected override void LoadDependencies()
        {
            base.LoadDependencies();

            // Order is base content, then the geometry import assembly, the Rhino part and this
            // assembly last.
            Content.Register(Assembly.GetAssembly(typeof(RENDALOR.Geometry.Import.IMeshable)));
            // The Rhino part first: a converter registered later replaces one for the same type, and
            // Grasshopper's parameters need this part's converters (a frame to a GH_Plane, not a Plane).
            Content.Register(Assembly.GetAssembly(typeof(RhinoVisualMapper)));
            Content.Register(Assembly.GetAssembly(typeof(GrasshopperClient)));
        }

        public override void InitializeDefaultSession()
        {
            // A session is opened only for a document currently shown on the canvas of a running
            // editor; otherwise the base default session is used.
            GH_Document doc = Instances.IsDocumentEditor ? (Instances.ActiveCanvas.IsDocument ? Instances.ActiveCanvas.Document : null) : null;

            if (doc is object)
                AddSession(Guid.NewGuid(), new GrasshopperSession(doc), true);
            else
                base.InitializeDefaultSession();
        }

        /// <summary>
        /// Defer initialization of document-dependent features until the Grasshopper Editor starts working.
        /// </summary>
        public void DeferredInitialization(GH_Canvas canvas)
        {
            // Removing itself from CanvasCreated makes this one-shot; the removal before adding on
            // Shown keeps a single subscription if this runs twice.
            Instances.CanvasCreated -= DeferredInitialization;
            Instances.DocumentEditor.Shown -= OnDocumentEditorLoaded;
            Instances.DocumentEditor.Shown += OnDocumentEditorLoaded;
        }

        private async void OnDocumentEditorLoaded(object sender, EventArgs e)
        {
            // One-shot: later Shown events do not rerun startup.
            Instances.DocumentEditor.Shown -= OnDocumentEditorLoaded;

            // With synchronous boot settings, the client is started here, before the shells are
            // given the editor window as owner.
            if (!((GrasshopperClientBootSettings)BootSettings).Async)
                await StartAsync();

            ((RENDALOR.UI.WPF.Shells.Shell)AuthShell).SetOwner(GrasshopperWindow.Handle, true);
            Content.FinalizeContentRegistration();

            InitializeCanvasToolbar();
            InitializeWindowMenu();

            ((RENDALOR.UI.WPF.Shells.Shell)Shell).SetOwner(GrasshopperWindow.Handle, true);
            GrasshopperDisplayHelpers.EnsureStandardFont();
            InitializeUserInterface();

            SubscribeToHostDocumentChanges();
            SynchronizeEditorSettings();
            InitializeToolBar();
            RefreshToolBar();
        }

        public void SubscribeToHostDocumentChanges()
        {
            // Each pair removes before adding, so repeated calls leave one subscription; Dispose
            // removes the same three handlers.
            Instances.DocumentServer.DocumentAdded -= OnDocumentAdded;
            Instances.DocumentServer.DocumentAdded += OnDocumentAdded;

            RhinoDoc.EndOpenDocument -= RhinoConverters.OnNewDocSettings;
            RhinoDoc.EndOpenDocument += RhinoConverters.OnNewDocSettings;
            RhinoDoc.DocumentPropertiesChanged -= RhinoConverters.OnNewDocSettings;
            RhinoDoc.DocumentPropertiesChanged += RhinoConverters.OnNewDocSettings;
        }

        private void SynchronizeEditorSettings()
        {
            ((Measurement<m, Length>)DisplaySettings.Current.TargetAxesLength).Value = RENDALOR.Runtime.Converters.Converter<m, double>.To(CentralSettings.PreviewPlaneRadius);
        }

        private void InitializeWindowMenu()
        {
            DebugHelpers.WriteLine(typeof(GrasshopperClient), null, "InitializeWindowMenu");
            // Calls the handler directly with null arguments; its removal from Validated is
            // harmless when nothing was attached.
            OnEditorMenuLoaded(null, null);
        }
        
        private async void OnEditorMenuLoaded(object sender, EventArgs e)
        {
            DebugHelpers.WriteLine(typeof(GrasshopperClient), null, "OnEditorMenuLoaded");
            // Detaching first prevents a later Validated event from building and adding a second
            // menu.
            Instances.DocumentEditor.MainMenuStrip.Validated -= OnEditorMenuLoaded;
            Menu = new Menu();
            await Menu.FinalizeInitializationAsync();

            Instances.DocumentEditor.MainMenuStrip.Items.Add(Menu);
            Instances.DocumentEditor.MainMenuStrip.Refresh();

            // mnuRecompute is a non-public property of the editor, so it is read by reflection;
            // the PropertyInfo is discarded.
            _recomputeButton = ReflectionHelpers.GetPropertyValue<GH_DocumentEditor, ToolStripMenuItem>(Instances.DocumentEditor, "mnuRecompute", out PropertyInfo _);
            // When injection succeeds, OnRecompute runs before Grasshopper's own Recompute
            // handlers. The returned flag is ignored.
            TryInjectHandler(_recomputeButton, "Click", OnRecompute);

            // Runs after the menu is on the strip because a pending update restyles and extends
            // it.
            await CheckUpdatesAsync();
        }

        #region Recompute button

        /// <summary>
        /// Finds the event by name (ignoring case), then tries three backing-field names on its
        /// declaring type. For "Click" these are "EventClick", "EVENT_CLICK" and "ClickEvent", and
        /// the first match wins. Returns null when the event or all three fields are missing.
        /// </summary>
        private static FieldInfo GetEventField(Type type, string eventName)
        {
            BindingFlags bindingFlags = BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static |
                                        BindingFlags.Public |
                                        BindingFlags.NonPublic | BindingFlags.ExactBinding;
            EventInfo eventInfo = type.GetEvent(eventName, bindingFlags);
            FieldInfo fieldInfo = null;
            if (eventInfo != null)
            {
                Type declaringType = eventInfo.DeclaringType;
                string[] candidateNames = new string[]
                {
                    "Event" + eventName,
                    "EVENT_" + eventName.ToUpper(),
                    eventName + "Event"
                };
                int index = 0;
                while (index < candidateNames.Length)
                {
                    string name = candidateNames[index];
                    fieldInfo = declaringType.GetField(name, bindingFlags);
                    if (fieldInfo != null)
                        break;
                    index++;
                }
            }
            return fieldInfo;
        }

        /// <summary>
        /// Returns true once the handler has been placed at the front of the event's invocation
        /// list. Returns false when no backing field is found or it currently holds nothing.
        /// </summary>
        private static bool TryInjectHandler(object instance, string eventName, EventHandler toInject)
        {
            // Two cases. If the field holds a delegate, the field is rewritten with the reordered
            // list. If it holds some other object, that object is a key into the component's
            // EventHandlerList. A missing field or a null value returns false.
            FieldInfo eventField = GetEventField(instance.GetType(), eventName);
            object value = null;
            if (eventField is object)
            {
                value = eventField.GetValue(instance);
                if (value is MulticastDelegate baseLevel)
                {
                    Delegate target = InjectHandler(baseLevel, toInject);
                    eventField.SetValue(instance, target);
                    return true;
                }
            }
            if (value is object)
            {
                // Special handling of private event fields via reflection.
                // The event field is actually a linked list of unknown type.
                PropertyInfo propertyInfo = typeof(Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.ExactBinding, null, typeof(EventHandlerList), Type.EmptyTypes, null);
                EventHandlerList eventHandlerList = (EventHandlerList)propertyInfo.GetValue(instance, BindingFlags.Default, null, null, System.Globalization.CultureInfo.InvariantCulture);

                // With no handler attached yet, the injected one becomes the whole list.
                eventHandlerList[value] = eventHandlerList[value] is Delegate attached ? InjectHandler(attached, toInject) : toInject;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a new delegate with the handler first, followed by the original handlers in their
        /// order, e.g. [A, B] plus H gives [H, A, B]. Duplicate entries in the original list are
        /// kept.
        /// </summary>
        private static Delegate InjectHandler(Delegate target, EventHandler handler)
        {
            Delegate[] handlers = target.GetInvocationList();
            for (int i = 0; i < handlers.Length; i++)
            {
                target = Delegate.RemoveAll(target, handlers[i]);
            }
            Delegate[] reordered = new Delegate[handlers.Length + 1];
            reordered[0] = handler;
            Array.Copy(handlers, 0, reordered, 1, handlers.Length);
            target = Delegate.Combine(reordered);
            return target;
        }

        private void OnRecompute(object sender, EventArgs e)
        {
            // Marks every dynamic component in the active Grasshopper document as debounced before
            // the host's recompute handlers run. Other session types are left alone.
            if (ActiveSession is GrasshopperSession session)
            {
                foreach (GHC_Dynamic component in session.Document.Objects.OfType<GHC_Dynamic>())
                    component._isDebounced = true;
            }
        }

        #endregion

        #region UpdateMenu

        private async Task CheckUpdatesAsync()
        {
            // Refreshes the catalog, then fetches repository info for each installed client or
            // extension one at a time before reading HasUpdate.
            ExtensionCatalog catalog = await ExtensionCatalog.GetInstanceAsync();
            await catalog.UpdateAsync();

            List<Alert> alerts = new List<Alert>();
            foreach (var item in catalog.Items.Where(c => (c.IsClient || c.IsExtension) && c.IsInstalled))
            {
                await item.Repository.GetInfoAsync(item.Id);
                if (item.HasUpdate)
                    alerts.Add(new UpdateAvailableAlert(item));
            }

            if (alerts.Count > 0)
            {
                // The top-level menu turns bold and accent-coloured, and each submenu is set back
                // to regular so that only the top label stands out.
                Menu.Font = new Font(Menu.Font, FontStyle.Bold);
                Menu.ForeColor = DisplaySettings.Current.AccentColor;

                Font font = new Font(Menu.Font, FontStyle.Regular);
                foreach (ToolStripMenuItem submenu in Menu.DropDownItems.OfType<ToolStripMenuItem>())
                {
                    submenu.Font = font;
                    submenu.Invalidate();
                }

                Menu.DropDownItems.Add(new ToolStripSeparator());
                UpdateMenu updateMenu = new UpdateMenu();
                Menu.DropDownItems.Add(updateMenu);

                // One pending alert gives "1 update" and three give "3 updates"; the label is
                // appended to the existing menu text on each run that finds updates.
                string label = alerts.Count > 1 ? $"{alerts.Count} updates" : $"{alerts.Count} update";
                Menu.Text += $" => {label} pending";
                Menu.Invalidate();

                Instances.DocumentEditor.MainMenuStrip.Refresh();
            }
        }

        #endregion

        public override async Task RefreshLicensesAsync()
        {
            await base.RefreshLicensesAsync();

            // Menu is null until the editor menu is built, so licence refreshes before that skip
            // the rebuild.
            if (Menu != null)
                Menu.Rebuild();
        }

        #region Toolbar/Ribbon

        private void InitializeCanvasToolbar()
        {
            // A failure is reported on the command line instead of stopping startup, and
            // CanvasToolbar then stays null.
            try
            {
                CanvasToolbar = new CanvasToolbarInjector();
            }
            catch (Exception ex)
            {
                Notify($"Toolbar loading failed: {ex}");
            }
        }
        private static void InitializeToolBar()
        {
            // Registers the symbol character, short name and icon for the main toolbar category;
            // RefreshToolBar then redraws the ribbon.
            Instances.ComponentServer.AddCategorySymbolName(Grasshopper1.Resources.Toolbar.ToolbarName_Main, 'H');
            Instances.ComponentServer.AddCategoryShortName(Grasshopper1.Resources.Toolbar.ToolbarName_Main, "RENDALOR");
            Instances.ComponentServer.AddCategoryIcon(Grasshopper1.Resources.Toolbar.ToolbarName_Main, Grasshopper1.Resources.ComponentIcons.ComponentIcons.Toolbar);
        }

        public static void RefreshToolBar()
        {
            GH_ComponentServer.UpdateRibbonUI();
        }

        #endregion

        #region Widgets

        public void AddWidgets(object sender, GH_CanvasWidgetListEventArgs e)
        {
            // One-shot. Each discovered widget type is instantiated; a null result is skipped and
            // a failure is reported without stopping the other types.
            GH_Canvas.WidgetListCreated -= AddWidgets;
            foreach (Type widgetType in ((GrasshopperContentManager)Content).DiscoveredWidgetTypes)
            {
                try
                {
                    IGH_Widget widget = (IGH_Widget)New.Instance(widgetType);
                    if (widget is object)
                        e.AddWidget(widget);
                }
                catch (Exception exception)
                {
                    Notify($"Widget initialization failed: {widgetType}. {exception}");
                }
            }
        }

        #endregion

        public void OnDocumentAdded(GH_DocumentServer sender, GH_Document doc)
        {
            // Nested documents and documents whose name contains "edit:" (case-insensitive) get no
            // session.
            if (!doc.Nested)
            {
                const string EditKeyword = "edit:";

                if (!doc.DisplayName.ToLowerInvariant().Contains(EditKeyword))
                {
                    GrasshopperSession session = new GrasshopperSession(doc);
                    AddSession(session.Identity.GUID, session, true);

                    // This list is null only when the document has no object collection. In that
                    // case no settings menu, backup or migration happens.
                    List<GH_Component> obsoleteObjects = doc.Objects?.Where(o => o.Obsolete).OfType<GH_Component>().ToList();

                    if (obsoleteObjects != null)
                    {
                        Menu.DocumentSettings = new DocumentSettingsMenu(session);
                        Menu.Rebuild();

                        // The migration assistant opens only after the backup is saved and at
                        // least one obsolete component is found.
                        if (new GH_DocumentIO(doc).SaveBackup())
                        {
                            if (obsoleteObjects.Count > 0)
                                ShowMigrationAssistant(obsoleteObjects);
                        }
                    }
                }
            }
        }

        public override void AddSession(Guid identifier, Session session, bool isActive)
        {
            base.AddSession(identifier, session, isActive);

            if (session is GrasshopperSession ghSession)
            {
                // Every Grasshopper session, the default one included, gets the visual mapper
                // resolved from the container when it is added.
                ghSession.Visuals = Container.Resolve<IVisualMapper>();
            }
        }

        internal static void ShowMigrationAssistant(List<GH_Component> obsoleteObjects)
        {
            // Solutions are paused so the document does not recompute while migration is in the
            // modal dialog. The finally block re-enables them only if they were on before.
            bool enableSolutions = GH_Document.EnableSolutions;

            try
            {
                GH_Document.EnableSolutions = false;

                IShell migrationShell = ShellService.Show("MigrationAssistant", false, false, "Migration Assistant");
                ((VM_MigrationAssistant)migrationShell.GetRegionViewModel("Content")).Initialize(obsoleteObjects);
                migrationShell.ShowDialog();
            }
            finally
            {
                if (enableSolutions)
                    GH_Document.EnableSolutions = true;
            }
        }

        /// <summary>
        /// Null or empty messages are dropped. Others are written to the Rhino command line on the
        /// main thread with a "RENDALOR: " prefix.
        /// </summary>
        public static void Notify(string message)
        {
            if (!String.IsNullOrEmpty(message))
                RunOnMainThread(() => RhinoApp.WriteLine("RENDALOR: " + message));
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            // Removing through the event accessor finds OnRecompute by delegate equality, even
            // though injection placed it at the front of the list.
            if (_recomputeButton != null)
                _recomputeButton.Click -= OnRecompute;
            Instances.DocumentServer.DocumentAdded -= OnDocumentAdded;

            RhinoDoc.EndOpenDocument -= RhinoConverters.OnNewDocSettings;
            RhinoDoc.DocumentPropertiesChanged -= RhinoConverters.OnNewDocSettings;
        }

        #endregion
    }
}
