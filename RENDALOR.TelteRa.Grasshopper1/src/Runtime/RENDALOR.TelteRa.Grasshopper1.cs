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
            bool success = base.Read(reader);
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
            return success;
        }
    }
}
