/*
 * Links a user and an organization to one license. LicenseKey reads through to that license's key,
 * so License must be set before LicenseKey is read.
 */
namespace RENDALOR.Web.User
{
    public class LicenseActivation : ILicenseActivation<User, Organization, Membership, License, LicenseActivation, Product, Address>
    {
        public User User { get; set; }

        public Organization Organization { get; set; }

        public License License { get; set; }

        public string LicenseKey => License.Key;
    }
}
