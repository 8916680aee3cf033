/*
 * Declares a postal address record and the generic user contract. IUser ties seven type parameters
 * together, each constrained to its own contract, so a user, its memberships, licenses and address
 * all use one consistent set of concrete types. A user exposes identity, names, memberships listed
 * as Organizations, licenses, email and contact data, and Name, LicenseType and LicenseTypeExpiry
 * are get-only.
 */
using System;
using System.Collections.Generic;

namespace RENDALOR.Web.User
{
    public interface IAddress
    {
        Guid Id { get; set; }
        string Address1 { get; set; }
        string Address2 { get; set; }
        string Address3 { get; set; }
        string City { get; set; }
        string State { get; set; }
        string Country { get; set; }
        string PostCode { get; set; }
    }
    public interface IUser<TUser, TOrganization, TMembership, TLicense, TLicenseActivation, TProduct, TAddress>
        where TUser : IUser<TUser, TOrganization, TMembership, TLicense, TLicenseActivation, TProduct, TAddress>
        where TOrganization : IOrganization
        where TMembership : IMembership<TUser, TOrganization, TMembership, TLicense, TLicenseActivation, TProduct, TAddress>
        where TLicense : ILicense
        where TLicenseActivation : ILicenseActivation<TUser, TOrganization, TMembership, TLicense, TLicenseActivation, TProduct, TAddress>
        where TProduct : IProduct
        where TAddress : IAddress
    {
        Guid UserId { get; set; }
        string UserName { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string Name { get; }
        List<TMembership> Organizations { get; set; }
        LicenseType LicenseType { get; }
        DateTime? LicenseTypeExpiry { get; }
        TAddress Address { get; set; }
        string Website { get; set; }

        List<TLicense> Licenses { get; set; }
        string Email { get; set; }

        /// <summary>
        /// Publish returns TUser, which the self-referencing constraint fixes to the implementing
        /// user type.
        /// </summary>
        TUser Publish();
    }
}
