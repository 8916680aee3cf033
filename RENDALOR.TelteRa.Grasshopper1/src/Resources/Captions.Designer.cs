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
