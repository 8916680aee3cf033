/*
 * Supplies Grasshopper with this library's identity, icon, author details, version and license
 * state. Version and License share one lazy computation in GetVersionInfo, which fills both cached
 * fields together, so whichever property is read first does the work for both. The version comes
 * from the informational version attribute, or falls back to the assembly version. The license
 * state combines a license check with the version's prerelease labels.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using RENDALOR.Authentication;
using RENDALOR.TelteRa.Grasshopper1.Client.Resources;
using RENDALOR.TelteRa.Grasshopper1.Resources.ComponentIcons;
using RENDALOR.Resources;

namespace RENDALOR.TelteRa.Grasshopper1.Client.Compatibility
{
    /// <inheritdoc />
    public class Info : GH_AssemblyInfo
    {
        #region Members

        string _version;
        GH_LibraryLicense _license;

        #endregion

        /// <inheritdoc />
        public override Guid Id => new Guid("{672B37DD-648A-4887-93A0-20172955C728}");

        /// <inheritdoc />
        public override Bitmap Icon => ComponentIcons.RENDALOR24x24;

        /// <inheritdoc />
        public override string Name => AssemblyResources.ProductName;

        /// <inheritdoc />
        public override string Description => AssemblyResources.ProductDescription;

        /// <inheritdoc />
        public override string AuthorName => Company.CompanyName;

        /// <inheritdoc />
        public override string AuthorContact => Company.Website + " \n"
                + Company.Email + " \n"
                + string.Join(", ", new[] { Company.Address1, Company.Address2, Company.Address3, Company.Address4 }.Where(s => !string.IsNullOrEmpty(s)));

        /// <inheritdoc />
        public override string Version
        {
            get
            {
                // An empty cache triggers the shared fill. After that, _version is always a
                // formatted string and is never computed again.
                if (string.IsNullOrEmpty(_version))
                    GetVersionInfo();
                return _version;
            }
        }

        /// <inheritdoc />
        public override GH_LibraryLicense License
        {
            get
            {
                // GetLicenseStatus never returns unset, so this recomputes only before the first
                // fill.
                if (_license == GH_LibraryLicense.unset)
                    GetVersionInfo();
                return _license;
            }
        }

        void GetVersionInfo()
        {
            var assembly = Assembly.GetAssembly(typeof(Info));

            // The version stays at this initial value when the assembly cannot be found.
            var version = (Catalogs.Version)new System.Version(0, 0);

            // If the informational version fails to parse, the version is rebuilt from the
            // assembly's four-part version instead.
            if (assembly != null && !Catalogs.Version.TryParse(CustomAttributeExtensions.GetCustomAttribute<AssemblyInformationalVersionAttribute>(assembly).InformationalVersion, out version))
            {
                var assemblyVersion = assembly.GetName().Version;
                version = new Catalogs.Version(assemblyVersion.Major, assemblyVersion.Minor, assemblyVersion.Build, assemblyVersion.Revision);
            }

            _version = $"{version.Major}.{version.Minor}.{version.Patch}.{version.Revision}";
            _license = GetLicenseStatus(version);
        }

        static GH_LibraryLicense GetLicenseStatus(Catalogs.Version version)
        {
            // Maps the state as follows: a failed license check gives expired, and a release
            // version gives commercial. A prerelease version with an "alpha" label gives demo,
            // even if "beta" is also present. A "beta" label gives trial, and any other labels
            // give commercial. Labels must match exactly, ignoring case, so "BETA" matches but
            // "beta1" does not. The remaining time output is discarded.
            return Licenser.Instance.EnsureLicense("RENDALOR.Core", out var timeLeft)
                ? version.IsPrerelease
                    ? version.ReleaseLabels.Any(s => s.Equals("alpha", StringComparison.OrdinalIgnoreCase))
                        ? GH_LibraryLicense.demo
                        : version.ReleaseLabels.Any(s => s.Equals("beta", StringComparison.OrdinalIgnoreCase))
                            ? GH_LibraryLicense.trial
                            : GH_LibraryLicense.commercial
                    : GH_LibraryLicense.commercial
                : GH_LibraryLicense.expired;
        }
    }
}
