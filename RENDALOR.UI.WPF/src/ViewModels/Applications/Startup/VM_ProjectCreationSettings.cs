/*
 * Holds settings for creating a new project, with a default name, an empty description and a
 * project folder placed under a fixed projects folder.
 */
using System.ComponentModel;
using System.IO;
using VMBase = RENDALOR.UI.WPF.ViewModels.Applications.Wizards.VM_NamedItemCreationSettingsBase;

namespace RENDALOR.UI.WPF.ViewModels.Applications.Startup
{
    public class VM_ProjectCreationSettings : VMBase
    {
        public VM_ProjectCreationSettings(string projectsFolder)
        {
            Name = "New Project";
            Description = "";
            ProjectsFolder = projectsFolder;
        }

        [Browsable(false)]
        public string ProjectsFolder { get; }

        /// <summary>
        /// Recomputed on every read, so the path follows later changes to Name; for example,
        /// projects folder C:\P and name Demo give C:\P\Demo.
        /// </summary>
        [Browsable(false)]
        public override string DirectoryPath => Path.Combine(ProjectsFolder, Name);
    }
}
