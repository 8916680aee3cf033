/*
 * Describes a user's membership in an organization, with confirmation and admin flags and a
 * Publish call that returns the membership type. The seven type parameters are shared with the
 * user and license-activation contracts, so an implementation fixes every related concrete type at
 * once and each contract refers back to the others.
 */
namespace RENDALOR.Web.User
{
    public interface IMembership<TUser, TOrganization, TMembership, TLicense, TLicenseActivation, TProduct, TAddress>
        where TUser : IUser<TUser, TOrganization, TMembership, TLicense, TLicenseActivation, TProduct, TAddress>
        where TOrganization : IOrganization
        where TMembership : IMembership<TUser, TOrganization, TMembership, TLicense, TLicenseActivation, TProduct, TAddress>
        where TLicense : ILicense
        where TLicenseActivation : ILicenseActivation<TUser, TOrganization, TMembership, TLicense, TLicenseActivation, TProduct, TAddress>
        where TProduct : IProduct
        where TAddress : IAddress
    {
        TUser User { get; set; }
        TOrganization Organization { get; set; }
        bool Confirmed { get; set; }            // Indicates invited status (screen membership gained without confirmation)
        bool Admin { get; set; }                // Indicates flag status to indicate admin priviledges of membership

        TMembership Publish();
    }
}
