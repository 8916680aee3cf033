namespace RENDALOR.TelteRa.Grasshopper1.Runtime {

    internal class RENDALOR_Proxy : Grasshopper.Kernel.IGH_ObjectProxy {
        private System.Drawing.Bitmap _icon;

        private string _location;

        private Grasshopper.Kernel.GH_Exposure _exposure;

        internal const string RENDALORLibraryIdentity = "{672B37DD-648A-4887-93A0-20172955C728}";

        public RENDALOR_Proxy(Grasshopper.Kernel.IGH_DocumentObject docObject, bool isIconLess = false) : this(((object)docObject).GetType(), docObject.ComponentGuid, ((Grasshopper.Kernel.IGH_InstanceDescription)docObject).Name, ((Grasshopper.Kernel.IGH_InstanceDescription)docObject).NickName, ((Grasshopper.Kernel.IGH_InstanceDescription)docObject).Description, ((Grasshopper.Kernel.IGH_InstanceDescription)docObject).Category, ((Grasshopper.Kernel.IGH_InstanceDescription)docObject).SubCategory, docObject.Exposure, docObject.Obsolete) {
            this._icon = (isIconLess ? null : ((Grasshopper.Kernel.IGH_DocumentObject)docObject).Icon_24x24);
        }
#pragma warning disable CS8618
        public RENDALOR_Proxy(System.Type type, System.Guid identity, string name, string nickname, string description, string category, string subcategory, Grasshopper.Kernel.GH_Exposure exposure = Grasshopper.Kernel.GH_Exposure.hidden, bool isObsolete = false) : this(type, identity, (Grasshopper.Kernel.IGH_InstanceDescription)new Grasshopper.Kernel.GH_InstanceDescription(name, nickname, description, category, RENDALOR.TelteRa.Grasshopper1.UI.ToolbarManager.GetOrderedSubcategoryName(subcategory)), exposure, isObsolete) {

        }
#pragma warning restore CS8618

        #region PROPERTIES

        public System.Guid LibraryGuid { get; } = new System.Guid("{672B37DD-648A-4887-93A0-20172955C728}");

        public Grasshopper.Kernel.GH_ObjectType Kind { get; } = Grasshopper.Kernel.GH_ObjectType.CompiledObject;

        public bool SDKCompliant { get; } = true;

        public RENDALOR_Proxy(System.Type type, System.Guid identity, Grasshopper.Kernel.IGH_InstanceDescription instanceDescription, Grasshopper.Kernel.GH_Exposure exposure = Grasshopper.Kernel.GH_Exposure.hidden, bool isObsolete = false) {
            Type = type;
            Guid = identity;
            Desc = instanceDescription;
            Exposure = exposure;
            Obsolete = isObsolete;
        }

        public System.Type Type { get; }

        public System.Guid Guid { get; }

        public Grasshopper.Kernel.IGH_InstanceDescription Desc { get; }

        public Grasshopper.Kernel.GH_Exposure Exposure {
            get {
                if (Obsolete)
                    return Grasshopper.Kernel.GH_Exposure.hidden;
                return _exposure;
            }
            set {
                _exposure = value;
            }
        }

        public bool Obsolete { get; }

        public System.Drawing.Bitmap Icon => _icon ?? (_icon = RENDALOR.UI.WPF.Runtime.UIClient.Resources.RetrieveBitmap(Guid));

        public string Location {
            get {
                if (string.IsNullOrEmpty(_location))
                    _location = System.Reflection.Assembly.GetAssembly(typeof(RENDALOR_Proxy)).Location;
                return _location;
            }
        }

        public Grasshopper.Kernel.IGH_ObjectProxy DuplicateProxy() {
            return new RENDALOR_Proxy(Type, Guid, Desc, Exposure, Obsolete);
        }

        #endregion

        #region METHODS
        public virtual Grasshopper.Kernel.IGH_DocumentObject CreateInstance() {
            Grasshopper.Kernel.IGH_DocumentObject instance = null;
            try {
                if (Type != null)
                    instance = (Grasshopper.Kernel.IGH_DocumentObject)RENDALOR.Helpers.New.Instance(Type);
            } catch (System.Exception exception) {
                System.Guid id = Guid;
                System.Guid rendaLor_DocumentationProxy = RENDALOR.TelteRa.Grasshopper1.RENDALOR_DocumentationProxy.Id;
                if (!object.Equals((object)id, (object)rendaLor_DocumentationProxy))
                    RENDALOR.TelteRa.Grasshopper1.Runtime.GrasshopperClient.Notify($"The object {Desc.Name} ({Guid}) failed to instantiate: {exception.Message}.");
            }
            return instance;
        }
        #endregion
    }
}
namespace RENDALOR.TelteRa.Grasshopper1.Runtime {

    public static class LicensingHelpers {

        internal static async System.Threading.Tasks.Task AuthenticateAsync() {
            await RENDALOR.Authentication.Licenser.Instance.AuthenticationProvider.EnsureAuthenticatedAsync();
        }

        internal static async void ReleaseLicenses() {
            await RENDALOR.Authentication.Licenser.Instance.ReleaseAllLicensesAsync();
            RENDALOR.UI.WPF.Runtime.UIClient.Notify(new RENDALOR.UI.WPF.Interactivity.Notifications.UserNotification("Licenses Released", "All licenses were successfully released."));
        }

        internal static void CheckoutLicenses() {
            RENDALOR.UI.Shells.IShell shell = RENDALOR.UI.WPF.Runtime.UIClient.ShellService.Show("LicenseCheckout", true, false, "Check out");
            shell.AutoSize = true;
            shell.ShowDialog();
        }

        internal static void BrowseToUserAccount() {
            System.Diagnostics.Process.Start("https://account.vendor.example/Manage/Index");
        }
    }
}
namespace RENDALOR.TelteRa.Grasshopper1.Runtime {
    public sealed class SessionSettingsSurrogate : RENDALOR.TelteRa.Grasshopper1.Components.GHC_Metadata {
        private const string SerializedKey = "sessionSettings";

        public override System.Guid ComponentGuid { get; } = new System.Guid("c0bff2a8-ef58-47a2-997d-c435e96ded4a");

        public SessionSettingsSurrogate() : base("Session Settings", "SessionSettings", "Session settings.") { }

        private GrasshopperDefaultSettings Settings { get; set; }

        public override void CreateAttributes() {
            base.Attributes = (Grasshopper.Kernel.IGH_Attributes)new RENDALOR.TelteRa.Grasshopper1.UI.GHCA_SessionSettings(this);
        }

        protected override void RegisterOutputs(Grasshopper.Kernel.GH_Component.GH_OutputParamManager outputs) {
            base.RegisterOutputs(outputs);
            outputs.AddGenericParameter("Default Settings", "Settings", "Default settings.", Grasshopper.Kernel.GH_ParamAccess.item);
        }

        protected override void Work(Grasshopper.Kernel.IGH_DataAccess io, out System.Collections.Generic.List<RENDALOR.Alerts.IAlertEmitter> alerts) {
            alerts = null;
            io.SetData(0, Data);
            io.SetData(1, Settings);
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer) {
            bool success = base.Write(writer);
            try {
                writer.SetByteArray(SerializedKey, RENDALOR.Helpers.SerializationHelpers.SerializeJsonAndCompress(GrasshopperDefaultSettings.Current));
            } catch (System.Exception) {
            }
            return success;
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader) {
            try {
                byte[] data = reader.GetByteArray(SerializedKey);
                if (data != null) {
                    try {
                        Settings = RENDALOR.Helpers.SerializationHelpers.DeserializeCompressedJson<GrasshopperDefaultSettings>(data);
                    } catch (System.Exception ex) {
                        Rhino.RhinoApp.WriteLine($"RENDALOR Document Settings deserialization failed: {ex.Message}");
                    }
                }
            } catch (System.Exception) {
            }
            return !false;
        }
    }
}
namespace RENDALOR.TelteRa.Grasshopper1.Resources {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Captions {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Captions() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("RENDALOR.TelteRa.Grasshopper1.Resources.Captions", typeof(Captions).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string ChildWindowDescriptionSuffix {
            get {
                return ResourceManager.GetString("ChildWindowDescriptionSuffix", resourceCulture);
            }
        }

        public static string Component_CopyStackTrace {
            get {
                return ResourceManager.GetString("Component_CopyStackTrace", resourceCulture);
            }
        }

        public static string Component_CopyStackTraceTooltip {
            get {
                return ResourceManager.GetString("Component_CopyStackTraceTooltip", resourceCulture);
            }
        }

        public static string Component_DocumentationTooltip {
            get {
                return ResourceManager.GetString("Component_DocumentationTooltip", resourceCulture);
            }
        }

        public static string Component_ShowChildWindow {
            get {
                return ResourceManager.GetString("Component_ShowChildWindow", resourceCulture);
            }
        }

        public static string Component_ShowChildWindowTooltip {
            get {
                return ResourceManager.GetString("Component_ShowChildWindowTooltip", resourceCulture);
            }
        }

        public static string MainMenu_About {
            get {
                return ResourceManager.GetString("MainMenu_About", resourceCulture);
            }
        }

        public static string MainMenu_AboutTooltip {
            get {
                return ResourceManager.GetString("MainMenu_AboutTooltip", resourceCulture);
            }
        }

        public static string MainMenu_Connect {
            get {
                return ResourceManager.GetString("MainMenu_Connect", resourceCulture);
            }
        }

        public static string MainMenu_ConnectTooltip {
            get {
                return ResourceManager.GetString("MainMenu_ConnectTooltip", resourceCulture);
            }
        }

        public static string MainMenu_Debug {
            get {
                return ResourceManager.GetString("MainMenu_Debug", resourceCulture);
            }
        }

        public static string MainMenu_DebugTooltip {
            get {
                return ResourceManager.GetString("MainMenu_DebugTooltip", resourceCulture);
            }
        }

        public static string MainMenu_Disconnect {
            get {
                return ResourceManager.GetString("MainMenu_Disconnect", resourceCulture);
            }
        }

        public static string MainMenu_DisconnectTooltip {
            get {
                return ResourceManager.GetString("MainMenu_DisconnectTooltip", resourceCulture);
            }
        }

        public static string MainMenu_Documentation {
            get {
                return ResourceManager.GetString("MainMenu_Documentation", resourceCulture);
            }
        }

        public static string MainMenu_DocumentationTooltip {
            get {
                return ResourceManager.GetString("MainMenu_DocumentationTooltip", resourceCulture);
            }
        }

        public static string MainMenu_DocumentSettings {
            get {
                return ResourceManager.GetString("MainMenu_DocumentSettings", resourceCulture);
            }
        }

        public static string MainMenu_DocumentSettingsTooltip {
            get {
                return ResourceManager.GetString("MainMenu_DocumentSettingsTooltip", resourceCulture);
            }
        }

        public static string MainMenu_Frontend {
            get {
                return ResourceManager.GetString("MainMenu_Frontend", resourceCulture);
            }
        }

        public static string MainMenu_FrontendTooltip {
            get {
                return ResourceManager.GetString("MainMenu_FrontendTooltip", resourceCulture);
            }
        }

        public static string MainMenu_Help {
            get {
                return ResourceManager.GetString("MainMenu_Help", resourceCulture);
            }
        }

        public static string MainMenu_HelpTooltip {
            get {
                return ResourceManager.GetString("MainMenu_HelpTooltip", resourceCulture);
            }
        }

        public static string MainMenu_Preferences {
            get {
                return ResourceManager.GetString("MainMenu_Preferences", resourceCulture);
            }
        }

        public static string MainMenu_PreferencesTooltip {
            get {
                return ResourceManager.GetString("MainMenu_PreferencesTooltip", resourceCulture);
            }
        }

        public static string MainMenu_ReportIssue {
            get {
                return ResourceManager.GetString("MainMenu_ReportIssue", resourceCulture);
            }
        }

        public static string MainMenu_ReportIssueTooltip {
            get {
                return ResourceManager.GetString("MainMenu_ReportIssueTooltip", resourceCulture);
            }
        }

        public static string MainMenu_Repositories {
            get {
                return ResourceManager.GetString("MainMenu_Repositories", resourceCulture);
            }
        }

        public static string MainMenu_RepositoriesTooltip {
            get {
                return ResourceManager.GetString("MainMenu_RepositoriesTooltip", resourceCulture);
            }
        }

        public static string MainMenu_Tools {
            get {
                return ResourceManager.GetString("MainMenu_Tools", resourceCulture);
            }
        }

        public static string MainMenu_Tools_DisplayTroubleshooter {
            get {
                return ResourceManager.GetString("MainMenu_Tools_DisplayTroubleshooter", resourceCulture);
            }
        }

        public static string MainMenu_Tools_DisplayTroubleshooterTooltip {
            get {
                return ResourceManager.GetString("MainMenu_Tools_DisplayTroubleshooterTooltip", resourceCulture);
            }
        }

        public static string MainMenu_ToolsTooltip {
            get {
                return ResourceManager.GetString("MainMenu_ToolsTooltip", resourceCulture);
            }
        }

        public static string MainMenu_Tutorials {
            get {
                return ResourceManager.GetString("MainMenu_Tutorials", resourceCulture);
            }
        }

        public static string MainMenu_TutorialsTooltip {
            get {
                return ResourceManager.GetString("MainMenu_TutorialsTooltip", resourceCulture);
            }
        }

        public static string MainMenu_Update {
            get {
                return ResourceManager.GetString("MainMenu.Update", resourceCulture);
            }
        }

        public static string MainMenu_UpdateTooltip {
            get {
                return ResourceManager.GetString("MainMenu.UpdateTooltip", resourceCulture);
            }
        }

        public static string MainMenu_User {
            get {
                return ResourceManager.GetString("MainMenu_User", resourceCulture);
            }
        }

        public static string MainMenu_User_Account {
            get {
                return ResourceManager.GetString("MainMenu_User_Account", resourceCulture);
            }
        }

        public static string MainMenu_User_AccountTooltip {
            get {
                return ResourceManager.GetString("MainMenu_User_AccountTooltip", resourceCulture);
            }
        }

        public static string MainMenu_User_CheckOut {
            get {
                return ResourceManager.GetString("MainMenu_User_CheckOut", resourceCulture);
            }
        }

        public static string MainMenu_User_CheckOutTooltip {
            get {
                return ResourceManager.GetString("MainMenu_User_CheckOutTooltip", resourceCulture);
            }
        }

        public static string MainMenu_User_Release {
            get {
                return ResourceManager.GetString("MainMenu_User_Release", resourceCulture);
            }
        }

        public static string MainMenu_User_ReleaseTooltip {
            get {
                return ResourceManager.GetString("MainMenu_User_ReleaseTooltip", resourceCulture);
            }
        }

        public static string MainMenu_UserTooltip {
            get {
                return ResourceManager.GetString("MainMenu_UserTooltip", resourceCulture);
            }
        }

        public static string ProcedureBuilderDescriptionSuffix {
            get {
                return ResourceManager.GetString("ProcedureBuilderDescriptionSuffix", resourceCulture);
            }
        }
    }
}
namespace RENDALOR.TelteRa.Grasshopper1.Resources {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ParameterFormatting {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ParameterFormatting() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("RENDALOR.TelteRa.Grasshopper1.Resources.ParameterFormatting", typeof(ParameterFormatting).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string ExpandSymbol {
            get {
                return ResourceManager.GetString("ExpandSymbol", resourceCulture);
            }
        }

        public static string ListPrefix {
            get {
                return ResourceManager.GetString("ListPrefix", resourceCulture);
            }
        }

        public static string ListSuffix {
            get {
                return ResourceManager.GetString("ListSuffix", resourceCulture);
            }
        }

        public static string Mandatory {
            get {
                return ResourceManager.GetString("Mandatory", resourceCulture);
            }
        }

        public static string ObsoletePrefix {
            get {
                return ResourceManager.GetString("ObsoletePrefix", resourceCulture);
            }
        }

        public static string Optional {
            get {
                return ResourceManager.GetString("Optional", resourceCulture);
            }
        }

        public static string TreePrefix {
            get {
                return ResourceManager.GetString("TreePrefix", resourceCulture);
            }
        }

        public static string TreeSuffix {
            get {
                return ResourceManager.GetString("TreeSuffix", resourceCulture);
            }
        }
    }
}
