/*
 * Base class for a loadable frontend that registers itself with the Grasshopper client and checks
 * licenses before it is used. Each loader gets an Identifier built from its title in the
 * constructor, and the three Equals overloads compare loaders through that Identifier.
 * EnsureLicensesAsync merges the frontend's own license set with the products of a
 * LicensedAttribute and refreshes them through Licenser in one call. It then checks each license
 * and wraps any failure in a user-facing Alert.
 */
using RENDALOR.Authentication;
using RENDALOR.Resources;
using RENDALOR.Runtime;
using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RENDALOR.TelteRa.Grasshopper1.Runtime;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends
{
	public abstract class FrontendLoaderBase : AssemblyLoader, IEquatable<IIdentifiable>, IEquatable<Identifier>, IIdentifiable
	{
		public virtual string FrontendTitle { get; } = "";

        public virtual HashSet<string> RequiredLicenses { get; } = new HashSet<string>();

        public abstract string FrontendViewAlias { get; }

        /// <summary>
        /// Identity is fixed from FrontendTitle at construction, so a title with the default empty
        /// value yields an Identifier built from an empty string.
        /// </summary>
        protected FrontendLoaderBase() => Identity = new Identifier(FrontendTitle);
        public virtual Identifier Identity { get; set; }

        public override string ToString() => StringHelpers.ToStringFromAlias(this, null, true);

        public override void Initialize() => GrasshopperClient.Instance.Frontends.Add(this);

        public virtual async Task<Alert> EnsureLicensesAsync()
        {
            // A copy is taken so that adding the attribute's products never changes the
            // RequiredLicenses set; duplicates across the two sources are not removed.
            List<string> requiredLicenses = new List<string>(RequiredLicenses);

            requiredLicenses.AddRange(new LicensedAttribute().Products);
            // Refresh runs once for the whole list before any single check, so the checks below
            // see current license state.
            await Licenser.Instance.RefreshLicensesAsync(requiredLicenses.ToArray());

            List<string> unlicensedComponents = new List<string>();
            foreach (string license in requiredLicenses)
            {
                if (!Licenser.Instance.EnsureLicense(license, out _))
                {
                    unlicensedComponents.Add(license);
                }
            }

            LicenseInvalidAlert alert;
            // Case order does not matter in a C# switch: zero missing gives no alert, one names
            // the product, and more join the names, e.g. A and B give "A, B.".
            switch (unlicensedComponents.Count)
            {
                case 0:
                    alert = null;
                    break;
                default:
                    alert = new LicenseInvalidAlert("License not found.", "No license for the following products: " + string.Join(", ", unlicensedComponents) + ".\nPlease ensure you are logged in, and if so, try connecting to the Internet or contacting your organization administrator.");
                    break;
                case 1:
                    alert = new LicenseInvalidAlert("License not found.", "No license for " + unlicensedComponents[0] + " found.\nPlease ensure you are logged in, and if so, try connecting to the Internet or contacting your organization administrator.");
                    break;
            }

            // The specific LicenseInvalidAlert is nested inside a general error Alert; null means
            // every license was found.
            return alert != null
                ? new Alert(AlertTopics.User, AlertLevel.Error, "License not found", "No license found.\nDo you want to log out and try again?", alert)
                : null;
        }

        /// <summary>
        /// An object that is not IIdentifiable is compared as an Identifier; anything else goes
        /// through its Identity.
        /// </summary>
        public override bool Equals(object obj) => obj as IIdentifiable is null ? Equals(obj as Identifier) : Equals(obj as IIdentifiable);

        public bool Equals(IIdentifiable other) => ReferenceEquals(other, this) ? true : Equals(other?.Identity);

        /// <summary>
        /// With no Identity of its own, this overload returns true only when other is that same
        /// reference.
        /// </summary>
        public bool Equals(Identifier other) => ReferenceEquals(other, Identity) ? true : Identity?.Equals(other) ?? false;
    }
}
