/*
 * Stores per-extension application settings as JSON. A static locator finds the extension's
 * install folder by its lowercased assembly name and makes sure a Settings subfolder exists. Load
 * deserializes a derived type from that folder, and Store writes the current instance back.
 * Construction makes sure the default projects folder exists on disk and that Projects falls back
 * to it.
 */
#region Using Directives

using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows;

using RENDALOR.UI.WPF.Views;
using RENDALOR.UI.ViewModels;
using RENDALOR.Helpers;

using RENDALOR.Resources;

using Newtonsoft.Json;

#endregion

namespace RENDALOR.UI.WPF.ViewModels.Applications
{
    /// <summary>
    /// Application settings written as JSON with the "rendalor" extension in a per-extension
    /// Settings folder.
    /// </summary>
    [DataContract]
    public abstract class ApplicationSettingsBase
        : VM_Base
    {
        #region Constants

        private const String _settingsDirectoryName = "Settings";
        private const String _fileName              = "ApplicationSettings";
        private const String _extension             = "rendalor";

        #endregion

        #region Fields

        private String _appSettingsDirectory;
        private String _projects;

        #endregion

        #region Constructor

        /// <summary>
        /// Runs before a deserializer fills members, so Projects is always null here and gets the
        /// default; a stored value then overwrites it. DefaultProjectsFolder is an override called
        /// from this base constructor, so it runs before the derived constructor body and must not
        /// depend on state that body sets.
        /// </summary>
        [JsonConstructor]
        protected ApplicationSettingsBase()
        {
            if (!Directory.Exists(DefaultProjectsFolder))
            {
                Directory.CreateDirectory(DefaultProjectsFolder);
            }

            if (String.IsNullOrEmpty(Projects))
            {
                _projects = DefaultProjectsFolder;
            }
        }

        #endregion

        #region Properties

        protected abstract String DefaultProjectsFolder { get; }

        protected string ApplicationSettingsDirectory
        {
            get => _appSettingsDirectory;
            set
            {
                if (!String.Equals(_appSettingsDirectory, value, StringComparison.Ordinal))
                {
                    _appSettingsDirectory = value;
                    OnPropertyChanged("ApplicationSettingsDirectory");
                }
            }
        }

        /// <summary>
        /// Because the class is a DataContract, only DataMember members such as this one are
        /// serialized; ApplicationSettingsDirectory is not.
        /// </summary>
        [DataMember]
        public string Projects
        {
            get => _projects;
            set
            {
                if (!String.Equals(_projects, value, StringComparison.Ordinal))
                {
                    _projects = value;
                    OnPropertyChanged("Projects");
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Searches only the top level of the extension installation directory for a folder named
        /// after the assembly of the given type in lowercase, so assembly Foo.Bar looks for
        /// foo.bar. It takes the first match, and if nothing matches, indexing the empty result
        /// throws. The Settings subfolder is created on first use.
        /// </summary>
        protected static string GetApplicationSettingsPath(Type assemblyType)
        {
            var hidden = Directory.GetDirectories(RENDALOR_InstallationPaths.ExtensionInstallationDirectory,
                                                 Assembly.GetAssembly(assemblyType).GetName().Name.ToLowerInvariant(),
                                                 SearchOption.TopDirectoryOnly)[0];
            var path = Path.Combine(hidden, _settingsDirectoryName);
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            
            return path;
        }
        
        /// <summary>
        /// Writes into ApplicationSettingsDirectory, which must be set beforehand because this
        /// class itself never assigns it.
        /// </summary>
        public virtual void Store()
        {
            SerializationHelpers.SerializeJson(filename:_fileName, directory:ApplicationSettingsDirectory, this, extension:_extension);
        }

        /// <summary>
        /// Finds the folder through appType but deserializes as T. Returns null when no settings
        /// file exists yet, so callers must handle a first run.
        /// </summary>
        public static ApplicationSettingsBase Load<T>(Type appType)
            where T : ApplicationSettingsBase
        {
            var path = Path.Combine(GetApplicationSettingsPath(appType), $"ApplicationSettings.{_extension}");
            if (!File.Exists(path))
                return default;
            
            var appSettings = SerializationHelpers.DeserializeJson<T>(path);

            return appSettings;
        }

        #endregion
    }
}
